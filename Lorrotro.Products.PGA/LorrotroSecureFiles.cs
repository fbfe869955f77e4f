using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Lorrotro.Products.PGA
{
  class LorrotroSecureFiles
  {
    // Placeholder key material; supply the real 256-bit key and 128-bit IV.
    private Byte[] _Key = new Byte[32];

    private Byte[] _IV = new Byte[16];

    public LorrotroSecureFiles()
    {
    }

    public void EncryptFile(string tempPath, string pathToSave)
    {

      try
      {
        /* Open the file as a stream. */
        using FileStream Fs = new FileStream(tempPath, FileMode.Open, FileAccess.Read);

        /* Open a file that will be created and store the encrypted info into the file. */
        FileStream MyFileStream = new FileStream(pathToSave, FileMode.Create, FileAccess.Write);

        /* Create an RijndaelManaged object. */
        RijndaelManaged MyRijndaelManaged = new RijndaelManaged();

        /*
            * Set the paddingMode to Zeros. If plainTextBytes isn't a multiple of 16 byte,
            * add extra bits of Zeros to plainTextBytes to make it a multiple of 16 byte.
        */
        MyRijndaelManaged.Padding = PaddingMode.Zeros;

        /* Valid key sizes are 128/192/256 bits. */
        MyRijndaelManaged.KeySize = 256;

        /* Set the key and the initialization vector. */
        MyRijndaelManaged.Key = _Key;
        MyRijndaelManaged.IV = _IV;

        /* Create the encryptor with the key and initialization vector. */
        ICryptoTransform Encryptor = MyRijndaelManaged.CreateEncryptor(_Key, _IV);

        /* Create the CryptoStream object. */
        CryptoStream MyCryptoStream = new CryptoStream(MyFileStream, Encryptor, CryptoStreamMode.Write);

        using (MyCryptoStream)
        {
          // Create a byte array to temporarily hold the data.
          byte[] InfoByte = new byte[1024];

          // Read 1024 bytes from the provided filestream.
          int size = Fs.Read(InfoByte, 0, InfoByte.Length);

          // Encrypt while reading from FileStream and writing to the CryptoStream.
          while (size > 0)
          {
            MyCryptoStream.Write(InfoByte, 0, size);
            size = Fs.Read(InfoByte, 0, InfoByte.Length);
          }

          MyCryptoStream.FlushFinalBlock();
        }
        Fs.Close();
        MyCryptoStream.Close();
      }

      catch (Exception ex)
      {
        // Clean up files if an exception is hit.
        File.Delete(tempPath);
        throw new Exception("Encoding Error: " + ex.Message);
      }
    }

    public String DecryptFile(string encryptedFilePath)
    {

      /* Create objects for the provided cyrptostream and open
            * the unencryptedpath that was provided for the encrypted contents to be written to. */

      try
      {
        using FileStream FileStreamFilePath = new FileStream(encryptedFilePath, FileMode.Open, FileAccess.Read);

        RijndaelManaged MyRijndaelManaged = new RijndaelManaged();  //<-- http://msdn.microsoft.com/library/en-us/cpref/html/frlrfsystemsecuritycryptographyrijndaelmanagedclasstopic.asp
        MyRijndaelManaged.Padding = PaddingMode.Zeros;
        MyRijndaelManaged.KeySize = 256;  //Allowable sizes include 128, 192 and 256 - 256 being most secure, 128 being least.
        MyRijndaelManaged.Key = _Key; //<-- REQUIRED!
        MyRijndaelManaged.IV = _IV; //<-- REQUIRED!

        /* Create a decryptor with the provided key and IV. */
        ICryptoTransform Decryptor = MyRijndaelManaged.CreateDecryptor(_Key, _IV);

        /* http://msdn.microsoft.com/library/en-us/cpref/html/frlrfSystemSecurityCryptographyCryptoStreamClassTopic.asp*/
        CryptoStream DecryptStream = new CryptoStream(FileStreamFilePath, Decryptor, CryptoStreamMode.Read);

        // Write the contents to a temp file.
        string pathToWrite = Path.GetTempPath() + @"psaupdate.xml";
        using System.IO.StreamWriter Sw = new System.IO.StreamWriter(pathToWrite);

        using (DecryptStream)
        {

          /* http://msdn.microsoft.com/library/en-us/cpref/html/frlrfsystemiomemorystreammemberstopic.asp */
          MemoryStream MStream = new MemoryStream();

          /* Copy the contents to a byte array. */
          Byte[] FinalFileByteArray = new Byte[1024];

          /* Read 1024 bytes from the CrytpoStream. */
          int sz = DecryptStream.Read(FinalFileByteArray, 0, FinalFileByteArray.Length);

          while (sz > 0)
          {
            MStream.Write(FinalFileByteArray, 0, sz);
            sz = DecryptStream.Read(FinalFileByteArray, 0, FinalFileByteArray.Length);
          }

          DecryptStream.Flush();

          /* Convert the MemoryStream to a string and strip the zero padding. */

          string contents = System.Text.Encoding.ASCII.GetString(MStream.ToArray());
          contents = contents.TrimEnd('\0');

          /* Write the file contents. */
          Sw.Write(contents);
        }

        Sw.Close();
        FileStreamFilePath.Close();
        DecryptStream.Close();

        return pathToWrite;
      }
      catch (Exception ex)
      {
        throw new Exception("Decoding Error: " + ex.Message);
      }

    }


  }
}
