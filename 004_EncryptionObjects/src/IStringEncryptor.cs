namespace EncryptionObjects
{
    /// <summary>
    /// Encrypts a string to text and decrypts that text back, with the key and initialization
    /// vector set beforehand.
    /// </summary>
    public interface IStringEncryptor
    {
        string Key { get; set; }
        string IV { get; set; }
        string Encrypt(string plainText);
        string Decrypt(string encryptedText);
    }
}
