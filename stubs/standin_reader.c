/* Stand-in for the bootloader reader, a device these machines lack: a pcsc-lite reader driver that pcscd loads
 * through reader.conf. It answers the frames that Form_Download sends with SCardControl(SCARD_CTL_CODE(3500)):
 * command, length low, length high, data, XOR of the bytes before; answer: status (0 = done), length low, length high,
 * data. It holds a 256-page flash of 2048 bytes and writes it to the file named by DEVICENAME on "run application". */
#include <stdio.h>
#include <string.h>
#include <PCSC/ifdhandler.h>
#include <PCSC/reader.h>
#include <openssl/evp.h>
#include <openssl/rand.h>

#define PAGE_SIZE 2048
#define PAGE_COUNT 256
#define FLASH_SIZE (PAGE_SIZE * PAGE_COUNT)

static const unsigned char key[16] = "AUTH_KEY_16BYTES";
static const char version[] = "Stand-in Bootloader 1.0";
static const unsigned char readerId[8] = { 0x53, 0x49, 0x00, 0x00, 0x00, 0x00, 0x00, 0x01 };
static unsigned char flash[FLASH_SIZE];
static unsigned char randB[16];
static int authenticated, flag;
static unsigned long upperAddress;
static char imagePath[1024];

static void encrypt(const unsigned char *in, unsigned char *out)
{
	int length;
	EVP_CIPHER_CTX *ctx = EVP_CIPHER_CTX_new();
	EVP_EncryptInit_ex(ctx, EVP_aes_128_ecb(), NULL, key, NULL);
	EVP_CIPHER_CTX_set_padding(ctx, 0);
	EVP_EncryptUpdate(ctx, out, &length, in, 16);
	EVP_CIPHER_CTX_free(ctx);
}

/* ':', the record's bytes (count, address high, address low, type, data, checksum), CR LF */
static int program(const unsigned char *data, unsigned int length)
{
	const unsigned char *record = data + 1;
	unsigned int count, i;
	unsigned char sum = 0;

	if (length < 8 || data[0] != ':' || data[length - 2] != '\r' || data[length - 1] != '\n')
		return 1;
	count = record[0];
	if (count + 5 != length - 3)
		return 1;
	for (i = 0; i < count + 5; i++)
		sum += record[i];
	if (sum != 0)
		return 1;
	if (record[3] == 0x04 && count == 2)
		upperAddress = (unsigned long)(record[4] << 8 | record[5]) << 16;
	else if (record[3] == 0x00)
		for (i = 0; i < count; i++)
		{
			unsigned long address = (upperAddress + (record[1] << 8 | record[2]) + i) % FLASH_SIZE;
			if (flash[address] != 0xFF)
				return 1;
			flash[address] = record[4 + i];
		}
	return 0;
}

static int runApplication(void)
{
	FILE *image;

	if (!flag || (image = fopen(imagePath, "wb")) == NULL)
		return 1;
	fwrite(flash, 1, FLASH_SIZE, image);
	fclose(image);
	return 0;
}

static unsigned char command(const unsigned char *frame, DWORD frameLength, unsigned char *out, unsigned int *outLength)
{
	const unsigned char *data = frame + 3;
	unsigned int length, i;
	unsigned char check = 0;
	unsigned char expected[16];

	if (frameLength < 4)
		return 1;
	length = frame[1] | frame[2] << 8;
	for (i = 0; i < frameLength; i++)
		check ^= frame[i];
	if (length + 4 != frameLength || check != 0)
		return 1;
	switch (frame[0])
	{
	case 0x01:
		*outLength = strlen(version);
		memcpy(out, version, *outLength);
		return 0;
	case 0x02:
		*outLength = sizeof(readerId);
		memcpy(out, readerId, *outLength);
		return 0;
	case 0x11:
		if (length != 16 || RAND_bytes(randB, 16) != 1)
			return 1;
		encrypt(data, out);
		memcpy(out + 16, randB, 16);
		*outLength = 32;
		return 0;
	case 0x12:
		encrypt(randB, expected);
		if (length != 16 || memcmp(data, expected, 16) != 0)
			return 1;
		authenticated = 1;
		return 0;
	}
	if (!authenticated)
		return 1;
	switch (frame[0])
	{
	case 0x13:
		flag = 0;
		return 0;
	case 0x14:
		flag = 1;
		return 0;
	case 0x15:
		if (length != 1)
			return 1;
		memset(flash + data[0] * PAGE_SIZE, 0xFF, PAGE_SIZE);
		return 0;
	case 0x16:
		return program(data, length);
	case 0x17:
		return runApplication();
	}
	return 1;
}

RESPONSECODE IFDHControl(DWORD Lun, DWORD dwControlCode, PUCHAR TxBuffer, DWORD TxLength, PUCHAR RxBuffer,
	DWORD RxLength, LPDWORD pdwBytesReturned)
{
	unsigned char out[32];
	unsigned int outLength = 0;
	unsigned char status;

	*pdwBytesReturned = 0;
	if (dwControlCode != SCARD_CTL_CODE(3500))
		return IFD_ERROR_NOT_SUPPORTED;
	status = command(TxBuffer, TxLength, out, &outLength);
	if (RxLength < outLength + 3)
		return IFD_ERROR_INSUFFICIENT_BUFFER;
	RxBuffer[0] = status;
	RxBuffer[1] = outLength & 0xFF;
	RxBuffer[2] = outLength >> 8;
	memcpy(RxBuffer + 3, out, outLength);
	*pdwBytesReturned = outLength + 3;
	return IFD_SUCCESS;
}

RESPONSECODE IFDHCreateChannelByName(DWORD Lun, LPSTR DeviceName)
{
	snprintf(imagePath, sizeof(imagePath), "%s", DeviceName);
	return IFD_SUCCESS;
}

RESPONSECODE IFDHCreateChannel(DWORD Lun, DWORD Channel)
{
	return IFD_SUCCESS;
}

RESPONSECODE IFDHCloseChannel(DWORD Lun)
{
	return IFD_SUCCESS;
}

RESPONSECODE IFDHGetCapabilities(DWORD Lun, DWORD Tag, PDWORD Length, PUCHAR Value)
{
	return IFD_ERROR_TAG;
}

RESPONSECODE IFDHSetCapabilities(DWORD Lun, DWORD Tag, DWORD Length, PUCHAR Value)
{
	return IFD_ERROR_TAG;
}

RESPONSECODE IFDHSetProtocolParameters(DWORD Lun, DWORD Protocol, UCHAR Flags, UCHAR PTS1, UCHAR PTS2, UCHAR PTS3)
{
	return IFD_NOT_SUPPORTED;
}

RESPONSECODE IFDHPowerICC(DWORD Lun, DWORD Action, PUCHAR Atr, PDWORD AtrLength)
{
	*AtrLength = 0;
	return IFD_ERROR_POWER_ACTION;
}

RESPONSECODE IFDHTransmitToICC(DWORD Lun, SCARD_IO_HEADER SendPci, PUCHAR TxBuffer, DWORD TxLength, PUCHAR RxBuffer,
	PDWORD RxLength, PSCARD_IO_HEADER RecvPci)
{
	*RxLength = 0;
	return IFD_ICC_NOT_PRESENT;
}

RESPONSECODE IFDHICCPresence(DWORD Lun)
{
	return IFD_ICC_NOT_PRESENT;
}
