/*
 * Encrypts and decrypts whole streams with Rijndael, using a key and IV derived from a password so
 * that the same password reverses the transform. Both directions share GenerateKeyFromPassword and
 * copy data in 1024-byte chunks through a CryptoStream. Any exception is logged by its message and
 * reported as a false return.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// ゲームデータ暗号化クラス
/// </summary>
public static class CryptData
{
	/// <summary>
	/// 暗号化する
	/// </summary>
	public static bool Encrypt( Stream dst, Stream src, string password )
	{
		try
		{
			using( RijndaelManaged rijndael = new RijndaelManaged() )
			{
				GenerateKeyFromPassword( rijndael, password );

				using( ICryptoTransform encryptor = rijndael.CreateEncryptor() )
				{
					// Disposing the CryptoStream at the end of this block writes the final padded
					// block to dst and also closes dst.
					using( CryptoStream cstream = new CryptoStream( dst, encryptor, CryptoStreamMode.Write ))
					{
                        int readCount;
                        byte[] buf = new byte[1024];
                        while ((readCount = src.Read(buf, 0, buf.Length)) > 0)
                        {
                            cstream.Write(buf, 0, readCount);
                        }
					}
				}
			}
			
		}
		catch (Exception e)
		{
			AppDebug.Log(e.Message);
			return false;
		}

		return true;
	}

	/// <summary>
	/// 復号する
	/// </summary>
	public static bool Decrypt( Stream dst, Stream src, string password )
	{
		try
		{
			using( RijndaelManaged rijndael = new RijndaelManaged() )
			{
				GenerateKeyFromPassword( rijndael, password );

				using( ICryptoTransform decryptor = rijndael.CreateDecryptor() )
				{
					using( CryptoStream cstream = new CryptoStream( src, decryptor, CryptoStreamMode.Read ) )
					{
                        int readCount;
                        byte[] buf = new byte[1024];
                        while ((readCount = cstream.Read(buf, 0, buf.Length)) > 0)
                        {
                            dst.Write(buf, 0, readCount);
                        }
					}
				}
			}
		}
		catch (Exception e)
		{
			AppDebug.Log(e.Message);
			return false;
		}

		return true;
	}

	/// <summary>
	/// パスワードからキーを生成する
	/// </summary>
	private static void GenerateKeyFromPassword( RijndaelManaged rijndael, string password )
	{
		// The salt and iteration count are fixed, so a given password always yields the same key
		// and IV. The key is drawn first and the IV from the bytes after it, so this order keeps
		// Encrypt and Decrypt in agreement.
		byte[] salt = Encoding.UTF8.GetBytes( "ｷﾀ━━━ヽ(*´□`)ﾉﾞ━━━ｧ!!" );
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes( password, salt );
		deriveBytes.IterationCount = 512;

		// With RijndaelManaged's default 256-bit key and 128-bit block, this takes 32 key bytes
		// and then 16 IV bytes.
		rijndael.Key = deriveBytes.GetBytes( rijndael.KeySize / 8 );
		rijndael.IV = deriveBytes.GetBytes( rijndael.BlockSize / 8 );
	}
}
