/*
 * Settings for TextLoader: skip write-only properties, plus optional per-property cell converters
 * keyed by property name.
 */
using System;
using System.Collections.Generic;
public class TextLoaderOption
{
	public TextLoaderOption()
	{
		this.OnlyReadWrite = false;
		this.ConverterMap = null;
	}
	public bool OnlyReadWrite
	{
		get;
		set;
	}
	public IDictionary<string, Func<string, object>> ConverterMap
	{
		get;
		set;
	}
}
