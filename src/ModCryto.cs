/*
 * Performs DES and AES (Rijndael) ECB encryption and decryption on data, keys and IVs given as hex
 * strings, and returns results as uppercase hex with no separators. Each string method decodes its
 * hex arguments with StringGetBytes, which reads two characters at a time through the Mid helpers.
 * It then builds a fresh cipher object, runs one TransformFinalBlock call and hex-formats the
 * output. des_ECB and aes_ECB select encryption or decryption by a mode flag, and a byte-array
 * aes_ECB overload skips hex conversion. No state is kept between calls.
 */
using System;
using System.Security.Cryptography;

namespace ModeWinsCardNameSpace
{
public class ModCryto 
{
	public ModCryto()
	{

	}

	/// <summary>
	/// Only CRYPT_MODE_ENCRYPT is tested by des_ECB and aes_ECB, so any other mode value, not just
	/// 1, decrypts.
	/// </summary>
	public const int CRYPT_MODE_ENCRYPT = 0;
	public const int CRYPT_MODE_DECRYPT = 1;

	/// <summary>
	/// Key and IV must each decode to 8 bytes (16 hex chars). With no padding, the data must be a
	/// whole number of 8-byte blocks or TransformFinalBlock throws, and the output is as long as
	/// the input, e.g. 16 hex chars in, 16 out.
	/// </summary>
	public static string desEncrypt(string toEncrypt, string key, string iv)
	{
		byte[] keyArray = StringGetBytes(key);
		byte[] toEncryptArray = StringGetBytes(toEncrypt);
		byte[] ivArray = StringGetBytes(iv);

		DESCryptoServiceProvider tDes = new DESCryptoServiceProvider();
		tDes.Key = keyArray;
		tDes.IV = ivArray;
		// ECB enciphers each block on its own, so the IV does not change the result, though it is
		// still assigned.
		tDes.Mode = CipherMode.ECB;
		tDes.Padding = PaddingMode.None;

		ICryptoTransform cTransform = tDes.CreateEncryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

		// BitConverter gives "0A-1B"; dropping the dashes yields "0A1B", the same form
		// StringGetBytes reads back.
		return System.BitConverter.ToString(resultArray).Replace("-", "");
	}

	/// <summary>
	/// No padding is stripped, so the result holds every decrypted byte and is as long as the
	/// input.
	/// </summary>
	public static string desDecrypt(string toDecrypt, string key, string iv)
	{
		byte[] keyArray = StringGetBytes(key);
		byte[] toDecryptArray = StringGetBytes(toDecrypt);
		byte[] ivArray = StringGetBytes(iv);

		DESCryptoServiceProvider tDes = new DESCryptoServiceProvider();
		tDes.Key = keyArray;
		tDes.IV = ivArray;
		tDes.Mode = CipherMode.ECB;
		tDes.Padding = PaddingMode.None;

		ICryptoTransform cTransform = tDes.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

		return System.BitConverter.ToString(resultArray).Replace("-", "");
	}

	public static string des_ECB(int mode, string inputData, string key, string iv)
	{
		byte[] keyArray = StringGetBytes(key);
		byte[] inputArray = StringGetBytes(inputData);
		byte[] ivArray = StringGetBytes(iv);

		DESCryptoServiceProvider tDes = new DESCryptoServiceProvider();
		tDes.Key = keyArray;
		tDes.IV = ivArray;
		tDes.Mode = CipherMode.ECB;
		tDes.Padding = PaddingMode.None;

		if (mode == CRYPT_MODE_ENCRYPT){
			ICryptoTransform encryptor = tDes.CreateEncryptor();
			byte[] resultArray = encryptor.TransformFinalBlock(inputArray, 0, inputArray.Length);
			return System.BitConverter.ToString(resultArray).Replace("-", "");
		}else{
			ICryptoTransform decryptor = tDes.CreateDecryptor();
			byte[] resultArray = decryptor.TransformFinalBlock(inputArray, 0, inputArray.Length);
			return System.BitConverter.ToString(resultArray).Replace("-", "");
		}
	}

	/// <summary>
	/// Key must decode to 16, 24 or 32 bytes. Zero padding fills out the last 16-byte block, e.g. 5
	/// bytes (10 hex chars) become 16 bytes (32 hex chars), while input that is already whole
	/// blocks gets no extra block.
	/// </summary>
	public static string aesEncrypt(string toEncrypt, string key)
	{
		byte[] keyArray = StringGetBytes(key);
		byte[] toEncryptArray = StringGetBytes(toEncrypt);

		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.Zeros;

		ICryptoTransform cTransform = rDel.CreateEncryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

		return System.BitConverter.ToString(resultArray).Replace("-", "");
	}

	/// <summary>
	/// Zero padding is not removed on decryption, so zero bytes added during encryption stay in the
	/// returned hex.
	/// </summary>
	public static string aesDecrypt(string toDecrypt, string key)
	{
		byte[] keyArray = StringGetBytes(key);
		byte[] toDecryptArray = StringGetBytes(toDecrypt);

		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.Zeros;

		ICryptoTransform cTransform = rDel.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

		return System.BitConverter.ToString(resultArray).Replace("-", "");
	}

	public static string aes_ECB(int mode, string inputData, string key)
	{
		byte[] keyArray = StringGetBytes(key);
		byte[] inputArray = StringGetBytes(inputData);

		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.Zeros;

		if (mode == CRYPT_MODE_ENCRYPT){
			ICryptoTransform encryptor = rDel.CreateEncryptor();
			byte[] resultArray = encryptor.TransformFinalBlock(inputArray, 0, inputArray.Length);
			return System.BitConverter.ToString(resultArray).Replace("-", "");
		}else{
			ICryptoTransform decryptor = rDel.CreateDecryptor();
			byte[] resultArray = decryptor.TransformFinalBlock(inputArray, 0, inputArray.Length);
			return System.BitConverter.ToString(resultArray).Replace("-", "");
		}
	}

	/// <summary>
	/// Only the first inputLen bytes of inputData are transformed, and the raw bytes are returned
	/// with no hex formatting.
	/// </summary>
	public static byte[] aes_ECB(int mode, byte[] inputData, int inputLen, byte[] key)
	{
		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = key;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.Zeros;

		if (mode == CRYPT_MODE_ENCRYPT){
			ICryptoTransform encryptor = rDel.CreateEncryptor();
			byte[] resultArray = encryptor.TransformFinalBlock(inputData, 0, inputLen);

			return resultArray;
		}else{
			ICryptoTransform decryptor = rDel.CreateDecryptor();
			byte[] resultArray = decryptor.TransformFinalBlock(inputData, 0, inputLen);
			return resultArray;
		}
	}

	/// <summary>
	/// Decodes two hex characters per byte, in either letter case, e.g. "0A1B" gives {0x0A, 0x1B}.
	/// The input should have even length, since the array holds only Length/2 bytes.
	/// </summary>
	public static byte[] StringGetBytes(string param)
	{
		int i;
		byte[] resultArray = new byte[param.Length / 2];
		for (i = 0; i < param.Length; i += 2)
		{
			resultArray[i / 2] = byte.Parse(Mid(param, i, 2), System.Globalization.NumberStyles.HexNumber);
		}
		return resultArray;
	}

	/// <summary>
	/// Behaves like Substring, but when fewer than length characters remain it returns what is left
	/// instead of throwing.
	/// </summary>
	static string Mid(string param, int startIndex, int length)
	{
		if(param.Length < startIndex + length){
			return Mid(param, startIndex);
		}else{
			string result = param.Substring(startIndex, length);
			return result;
		}
	}

	/// <summary>
	/// Returns the rest of the string from startIndex, or an empty string when startIndex is at or
	/// past the end.
	/// </summary>
	static string Mid(string param, int startIndex)
	{
		string result = "";
		if(startIndex < param.Length)
		{
			result = param.Substring(startIndex);
		}
		return result;
	}

}
}
