/*
 * Reads a text asset from Resources/Text and turns each data line into a new T. Header cells are
 * matched to public writable properties by name, optionally renamed through PropertyNameMap. A
 * cell is converted by a function from textLoaderOption.ConverterMap when one exists for the
 * property, otherwise by the TypeDescriptor converter of the property type. ReadCsvFile and
 * ReadTabFile store the separator on the instance and then share ReadText.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class TextLoader
{
	public TextLoader()
	{
		this.Separator=TextLoader.SeparatorType.comma;
		this.textLoaderOption = new TextLoaderOption();
		this.PropertyNameMap = new Dictionary<string, string>();
	}

	private TextLoader.SeparatorType Separator
	{
		get;
		set;
	}
	public TextLoaderOption textLoaderOption
	{
		get;
		set;
	}
	public IDictionary<string, string> PropertyNameMap
	{
		get;
		set;
	}

	// ファイルの読み込み(csv)
	public List<T> ReadCsvFile<T>(string fileName) where T : new()
	{
		this.Separator = TextLoader.SeparatorType.comma;
		return this.ReadText<T>(fileName);
	}
	// ファイルの読み込み(tab)
	public List<T> ReadTabFile<T>(string fileName) where T : new()
	{
		this.Separator = TextLoader.SeparatorType.tab;
		return this.ReadText<T>(fileName);
	}

	private List<T> ReadText<T>(string fileName) where T : new()
	{
		List<T> list = new List<T>();
		// Resources.Load returns null for a missing asset, and reading asset.bytes then throws.
		TextAsset asset = Resources.Load( "Text/"+fileName ) as TextAsset;
		using( MemoryStream stream = new MemoryStream( asset.bytes ) )
		{
			// MemoryStreamをEncodingして、TextReadrに渡す
			TextReader reader = new StreamReader( stream, Encoding.GetEncoding("UTF-8") );
			string text;
			Type type = typeof(T);
			text = reader.ReadLine();
			// This is a plain character split with no quoting, so a separator inside a value
			// splits it into two cells.
			string[] fieldNames = text.Split(new char[]{this.getSeparatorChar()});
			PropertyInfo[] properties = type.GetProperties();
			bool anyColumnMatched = false;
			PropertyInfo[] columnProperties = new PropertyInfo[fieldNames.Length];
			for (int i = 0; i < fieldNames.Length; i++)
			{
				System.Func<PropertyInfo,bool> matchesHeader = delegate(PropertyInfo x)
				{
					// The lambda captures i, but FirstOrDefault runs it immediately within the
					// same iteration, so it sees the current index.
					return string.Equals(x.Name, this.getPropertyName(fieldNames[i]));
				};
				PropertyInfo propertyInfo = properties.FirstOrDefault(matchesHeader);
				// Read-only properties are dropped, and with OnlyReadWrite set, write-only ones
				// are dropped as well. The column is then ignored.
				if (propertyInfo != null && (!propertyInfo.CanWrite || (this.textLoaderOption.OnlyReadWrite && !propertyInfo.CanRead)))
				{
					propertyInfo = null;
				}
				anyColumnMatched |= (propertyInfo != null);
				columnProperties[i] = propertyInfo;
			}
			// If no header cell matches, no data rows are read and an empty list is returned.
			if (!anyColumnMatched)
			{
				return list;
			}
			while ((text = reader.ReadLine()) != null)
			{
				string[] values = text.Split(new char[]{this.getSeparatorChar()});
				// Short rows leave later properties at their defaults, and extra cells are
				// ignored. For example, a three-column header with the row "5,abc" sets only two
				// properties.
				int columnCount = Math.Min(columnProperties.Length, values.Length);
				T record = new T();
				for (int j = 0; j < columnCount; j++)
				{
					//実際に読み込んだ値
					string cell = values[j].Replace("\\n", "\n");
					PropertyInfo property = columnProperties[j];
					if (property != null)
					{
						System.Func<string,object> decoder = this.getDecoder(property.Name);
						// For an empty cell, string properties get "" and other types keep the
						// value from new T().
						if (cell.Length > 0)
						{
							if (decoder != null)
							{
								property.SetValue(record, decoder(cell), null);
							}
							else
							{
								// A cell the converter cannot parse throws, which ends the whole
								// read.
								object value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFrom(cell);
								property.SetValue(record, value, null);
							}
						}
						else if (typeof(string).Equals(property.PropertyType))
						{
							property.SetValue(record, string.Empty, null);
						}
					}
				}
				list.Add(record);
			}
		}
		return list;
	}
	private System.Func<string,object> getDecoder(string name)
	{
		if (this.textLoaderOption.ConverterMap != null && this.textLoaderOption.ConverterMap.ContainsKey(name))
		{
			return this.textLoaderOption.ConverterMap[name];
		}
		return null;
	}
	private string getPropertyName(string name)
	{
		if (this.PropertyNameMap != null && this.PropertyNameMap.ContainsKey(name))
		{
			return this.PropertyNameMap[name];
		}
		return name;
	}
	private char getSeparatorChar()
	{
		char result;
		switch (this.Separator)
		{
		case TextLoader.SeparatorType.comma:
			result = ',';
			break;
		case TextLoader.SeparatorType.tab:
			result = '\t';
			break;
		default:
			result = ',';
			break;
		}
		return result;
	}
	public enum SeparatorType
	{
		comma,
		tab
	}
}
