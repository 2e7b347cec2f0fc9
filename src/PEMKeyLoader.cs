using System;
using System.Security.Cryptography;

/// <summary>
/// Reads an RSA public key given as base64 X.509 SubjectPublicKeyInfo (DER), the form in which
/// Google Play hands out an app's licence key.
/// </summary>
public static class PEMKeyLoader
{
	/// <summary>
	/// Throws (FormatException, CryptographicException) when the text is no such key; the signature
	/// check counts that as a failed check.
	/// </summary>
	public static RSACryptoServiceProvider CryptoServiceProviderFromPublicKeyInfo(string base64SubjectPublicKeyInfo)
	{
		RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
		int bytesRead;
		provider.ImportSubjectPublicKeyInfo(Convert.FromBase64String(base64SubjectPublicKeyInfo), out bytesRead);
		return provider;
	}
}
