/*
 * Stand-in for eLink.dll, the licence and billing engine that FenroTixManager calls through
 * DllImport. The real engine and its licence server can't be had here, so this library only lets
 * the program run: the engine is "installed", a purchase answers unpaid, the licence server
 * refuses every serial number, an update check says on stderr what it was asked, and the
 * "Buy Now" art is a blank placeholder image. Built by stubs/NativeStandIns.targets (for 001_FenroTix) as libeLink.so,
 * which Mono loads for DllImport("eLink.dll").
 */
#include <stdio.h>
#include <string.h>

int eSellerInstall(void)
{
	return 1;
}

int eSellerPurchase(const char *embeddedWebstoreRefNum, const char *skuID, const char *previewCertificate, void **serialNumber)
{
	*serialNumber = NULL;
	return 0;
}

int eSellerValidate(const char *publisherID, const char *activationSetID, const char *serialNumber)
{
	return 0;
}

int eSellerManualActivate(const char *publisherID, const char *activationSetID, const char *serialNumber, const char *titlePreface)
{
	return 0;
}

void eSellerCheckForUpdate(const char *embeddedWebstoreRefNum, const char *skuID, const char *previewCertificate)
{
	fprintf(stderr, "eLink stand-in: check for update asked for store %s, SKU %s\n",
		embeddedWebstoreRefNum ? embeddedWebstoreRefNum : "(none)", skuID ? skuID : "(none)");
}

/* A blank white 24-bit BMP: header, then rows padded to four bytes. */
#define IMAGE_WIDTH 120
#define IMAGE_HEIGHT 40
#define ROW_BYTES ((IMAGE_WIDTH * 3 + 3) & ~3)
#define IMAGE_LENGTH (54 + ROW_BYTES * IMAGE_HEIGHT)

static void put32(unsigned char *p, unsigned int v)
{
	p[0] = v & 0xff; p[1] = (v >> 8) & 0xff; p[2] = (v >> 16) & 0xff; p[3] = (v >> 24) & 0xff;
}

int LoadBuyNowImage(unsigned char *buffer, int bufferLength)
{
	if (buffer == NULL)
		return IMAGE_LENGTH;
	if (bufferLength < IMAGE_LENGTH)
		return 0;

	memset(buffer, 0, 54);
	buffer[0] = 'B'; buffer[1] = 'M';
	put32(buffer + 2, IMAGE_LENGTH);
	put32(buffer + 10, 54);
	put32(buffer + 14, 40);
	put32(buffer + 18, IMAGE_WIDTH);
	put32(buffer + 22, IMAGE_HEIGHT);
	buffer[26] = 1;
	buffer[28] = 24;
	put32(buffer + 34, ROW_BYTES * IMAGE_HEIGHT);
	memset(buffer + 54, 0xff, ROW_BYTES * IMAGE_HEIGHT);
	return IMAGE_LENGTH;
}
