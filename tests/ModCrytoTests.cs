/*
 * Checks ModCryto's DES and AES helpers against fixed known-answer vectors in both directions. The
 * checks go through the hex-string calls, the ECB calls that take a mode constant, and the AES
 * call that works on byte arrays.
 */
namespace Download.Tests
{
    using ModeWinsCardNameSpace;
    using Xunit;

    public class ModCrytoTests
    {
        /// <summary>
        /// Key, plaintext and ciphertext triples. The string calls take and return upper-case hex,
        /// as the equality checks require.
        /// </summary>
        private const string AesKey = "00CF3BA3E3CC6CC2887CA4115725F521";
        private const string AesPlain = "00112233445566778899AABBCCDDEEFF";
        private const string AesCipher = "69C4E0D86A7B0430D8CDB78070B4C55A";
        private const string DesKey = "133457799BBCDFF1";
        private const string DesPlain = "0123456789ABCDEF";
        private const string DesCipher = "85E813540F0AB405";

        [Fact]
        public void DesHexStringCallsGiveTheFipsVectorAndBack()
        {
            // Each DES result must match the vector both through desEncrypt and desDecrypt and
            // through des_ECB with the mode constant.
            Assert.Equal(DesCipher, ModCryto.desEncrypt(DesPlain, DesKey, "0000000000000000"));
            Assert.Equal(DesPlain, ModCryto.desDecrypt(DesCipher, DesKey, "0000000000000000"));
            Assert.Equal(DesCipher, ModCryto.des_ECB(ModCryto.CRYPT_MODE_ENCRYPT, DesPlain, DesKey, "0000000000000000"));
            Assert.Equal(DesPlain, ModCryto.des_ECB(ModCryto.CRYPT_MODE_DECRYPT, DesCipher, DesKey, "0000000000000000"));
        }

        [Fact]
        public void AesHexStringCallsGiveTheFips197VectorAndBack()
        {
            Assert.Equal(AesCipher, ModCryto.aesEncrypt(AesPlain, AesKey));
            Assert.Equal(AesPlain, ModCryto.aesDecrypt(AesCipher, AesKey));
            Assert.Equal(AesCipher, ModCryto.aes_ECB(ModCryto.CRYPT_MODE_ENCRYPT, AesPlain, AesKey));
            Assert.Equal(AesPlain, ModCryto.aes_ECB(ModCryto.CRYPT_MODE_DECRYPT, AesCipher, AesKey));
        }

        [Fact]
        public void AesByteCallGivesTheFips197VectorAndBack()
        {
            // StringGetBytes turns the hex strings into bytes. The byte call takes an explicit
            // length, and 16 bytes is one AES block.
            byte[] key = ModCryto.StringGetBytes(AesKey);
            byte[] cipher = ModCryto.aes_ECB(ModCryto.CRYPT_MODE_ENCRYPT, ModCryto.StringGetBytes(AesPlain), 16, key);
            Assert.Equal(ModCryto.StringGetBytes(AesCipher), cipher);
            Assert.Equal(ModCryto.StringGetBytes(AesPlain), ModCryto.aes_ECB(ModCryto.CRYPT_MODE_DECRYPT, cipher, 16, key));
            // Decrypting two copies of the cipher block with length 16 gives back only the first
            // block's plaintext, so the length argument, not the array size, limits what is
            // processed.
            Assert.Equal(ModCryto.StringGetBytes(AesPlain), ModCryto.aes_ECB(ModCryto.CRYPT_MODE_DECRYPT, ModCryto.StringGetBytes(AesCipher + AesCipher), 16, key));
        }
    }
}
