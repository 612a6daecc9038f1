/*
 * Encrypts and decrypts byte arrays with Rijndael at a 128-bit key and block size. The key and IV
 * come from a fixed password and salt through PBKDF2 (Rfc2898DeriveBytes) at 1000 iterations. Both
 * methods build identical settings, so Decryption reverses Encryption only while every constant
 * here stays unchanged; changing any of them makes existing backup files unreadable.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EncryptionConverter
{
    /// <summary>
    /// 暗号化する時のパスワード
    /// </summary>
    const string password = "YOUR_BACKUP_PASSWORD";

    /// <summary>
    /// 暗号化する時のword
    /// </summary>
    const string word = "YOUR_BACKUP_SALT";

    /// <summary>
    /// KeySize
    /// </summary>
    const int keySize = 128;

    /// <summary>
    /// BlockSize
    /// </summary>
    const int blockSize = 128;

    /// <summary>
    /// イテレーション
    /// </summary>
    const int iterationCount = 1000;

    /// <summary>
    /// 暗号化処理を行う
    /// </summary>
    /// <param name="binData">Bin data.</param>
    public byte[] Encryption(byte[] binData)
    {
        RijndaelManaged algorithm = new RijndaelManaged();
        algorithm.KeySize = keySize;
        algorithm.BlockSize = blockSize;

        byte[] wordBytes = Encoding.UTF8.GetBytes(word);
        Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, wordBytes);
        deriveBytes.IterationCount = iterationCount;

        // Key and IV are drawn in sequence from one derivation stream: the first 16 bytes (128/8)
        // become the key and the next 16 the IV, so the order of these two calls matters.
        algorithm.Key = deriveBytes.GetBytes(algorithm.KeySize / 8);
        algorithm.IV = deriveBytes.GetBytes(algorithm.BlockSize / 8);

        ICryptoTransform encryptor = algorithm.CreateEncryptor();
        // RijndaelManaged defaults to CBC with PKCS7 padding, so the output is the input rounded
        // up to the next multiple of 16. For example, 30 bytes become 32 and 32 become 48.
        byte[] result = encryptor.TransformFinalBlock(binData, 0, binData.Length);
        encryptor.Dispose();

        return result;
    }

    /// <summary>
    /// 復号処理を行う
    /// </summary>
    /// <param name="binData">Bin data.</param>
    public byte[] Decryption(byte[] binData)
    {
        RijndaelManaged algorithm = new RijndaelManaged();
        algorithm.KeySize = keySize;
        algorithm.BlockSize = blockSize;

        byte[] wordBytes = Encoding.UTF8.GetBytes(word);
        Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, wordBytes);
        deriveBytes.IterationCount = iterationCount;

        algorithm.Key = deriveBytes.GetBytes(algorithm.KeySize / 8);
        algorithm.IV = deriveBytes.GetBytes(algorithm.BlockSize / 8);

        ICryptoTransform decryptor = algorithm.CreateDecryptor();
        // Input not produced with these exact settings fails the padding check and throws a
        // CryptographicException.
        byte[] result = decryptor.TransformFinalBlock(binData, 0, binData.Length);
        decryptor.Dispose();

        return result;
    }
}
