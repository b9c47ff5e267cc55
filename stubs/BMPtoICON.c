/*
 * Replacement for BMPtoICON.dll, the program's native helper, which can't be had.
 * Built by src/DigitalImageToIcon.csproj as bin/libBMPtoICON.so, where Mono finds it.
 * It holds the three functions that MainForm and LicenseForm call. No copy is ever
 * registered here: isRegistrated only counts the evaluation days, RegisterUser always refuses.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define TRIAL_DAYS 15
#define FIRST_USE_FILE "/.BMPtoICON-first-use"

typedef struct
{
	int width, height;
	unsigned char *bgra; /* top-down rows, 4 bytes a pixel */
} Image;

static unsigned int le32(const unsigned char *p)
{
	return p[0] | p[1] << 8 | p[2] << 16 | (unsigned int)p[3] << 24;
}

static void put16(unsigned char *p, unsigned int v)
{
	p[0] = v & 0xff;
	p[1] = v >> 8 & 0xff;
}

static void put32(unsigned char *p, unsigned int v)
{
	put16(p, v & 0xffff);
	put16(p + 2, v >> 16);
}

/* Reads an uncompressed BMP of 8 bits with a palette, 24 bits or 32 bits. */
static int readBmp(const char *path, Image *img)
{
	FILE *f = fopen(path, "rb");
	unsigned char *data;
	long size;
	int ok = 0;
	if (!f)
		return 0;
	fseek(f, 0, SEEK_END);
	size = ftell(f);
	fseek(f, 0, SEEK_SET);
	data = malloc(size > 0 ? size : 1);
	if (data && size >= 54 && fread(data, 1, size, f) == (size_t)size && data[0] == 'B' && data[1] == 'M')
	{
		unsigned int offset = le32(data + 10), headerSize = le32(data + 14);
		int width = (int)le32(data + 18), height = (int)le32(data + 22);
		int bits = data[28] | data[29] << 8;
		unsigned int compression = le32(data + 30), colours = le32(data + 46);
		int topDown = height < 0, stride, x, y;
		const unsigned char *palette = data + 14 + headerSize;
		if (topDown)
			height = -height;
		stride = (width * bits + 31) / 32 * 4;
		if (colours == 0 && bits == 8)
			colours = 256;
		if (width > 0 && height > 0 && (bits == 8 || bits == 24 || bits == 32)
			&& (compression == 0 || (compression == 3 && bits == 32))
			&& offset + (long)stride * height <= size
			&& (bits != 8 || 14 + headerSize + colours * 4 <= offset))
		{
			img->width = width;
			img->height = height;
			img->bgra = malloc((size_t)width * height * 4);
			for (y = 0; img->bgra && y < height; y++)
			{
				const unsigned char *row = data + offset + (long)stride * (topDown ? y : height - 1 - y);
				unsigned char *out = img->bgra + (size_t)y * width * 4;
				for (x = 0; x < width; x++, out += 4)
				{
					const unsigned char *p = bits == 8 ? palette + (row[x] < colours ? row[x] : 0) * 4 : row + x * bits / 8;
					memcpy(out, p, 3);
					out[3] = bits == 32 ? p[3] : 255;
				}
			}
			ok = img->bgra != NULL;
		}
	}
	free(data);
	fclose(f);
	return ok;
}

/*
 * Writes fileName as an icon with one 32-bit image, and its AND mask, for each of
 * workingDir + "1.bmp" ... "6.bmp" that can be read. Pixels of the colour R, G, B are
 * transparent; -1, -1, -1 makes none transparent. Returns 0 when the icon is written.
 */
int CreateIcons(const char *fileName, const char *workingDir, int R, int G, int B)
{
	Image images[6];
	unsigned char header[6 + 6 * 16];
	int count = 0, i, x, y, result = 0;
	unsigned int offset;
	FILE *f;
	for (i = 1; i <= 6; i++)
	{
		char path[4096];
		snprintf(path, sizeof path, "%s%d.bmp", workingDir, i);
		if (readBmp(path, &images[count]))
			count++;
	}
	if (count == 0)
		return 1;
	f = fopen(fileName, "wb");
	if (!f)
	{
		for (i = 0; i < count; i++)
			free(images[i].bgra);
		return 2;
	}
	memset(header, 0, sizeof header);
	put16(header + 2, 1);
	put16(header + 4, count);
	offset = 6 + 16 * count;
	for (i = 0; i < count; i++)
	{
		unsigned char *entry = header + 6 + 16 * i;
		int maskStride = (images[i].width + 31) / 32 * 4;
		unsigned int bytes = 40 + images[i].width * images[i].height * 4 + maskStride * images[i].height;
		entry[0] = images[i].width < 256 ? images[i].width : 0;
		entry[1] = images[i].height < 256 ? images[i].height : 0;
		put16(entry + 4, 1);
		put16(entry + 6, 32);
		put32(entry + 8, bytes);
		put32(entry + 12, offset);
		offset += bytes;
	}
	if (fwrite(header, 1, 6 + 16 * count, f) != (size_t)(6 + 16 * count))
		result = 2;
	for (i = 0; i < count; i++)
	{
		Image *img = &images[i];
		int maskStride = (img->width + 31) / 32 * 4;
		unsigned char info[40];
		unsigned char *mask = calloc((size_t)maskStride * img->height, 1);
		if (!mask)
			result = 2;
		memset(info, 0, sizeof info);
		put32(info, 40);
		put32(info + 4, img->width);
		put32(info + 8, img->height * 2);
		put16(info + 12, 1);
		put16(info + 14, 32);
		for (y = 0; mask && y < img->height; y++)
		{
			for (x = 0; x < img->width; x++)
			{
				unsigned char *p = img->bgra + ((size_t)y * img->width + x) * 4;
				if (p[2] == R && p[1] == G && p[0] == B)
				{
					mask[(size_t)(img->height - 1 - y) * maskStride + x / 8] |= 0x80 >> (x % 8);
					p[3] = 0;
				}
			}
		}
		if (!result && fwrite(info, 1, 40, f) != 40)
			result = 2;
		for (y = img->height - 1; !result && y >= 0; y--)
			if (fwrite(img->bgra + (size_t)y * img->width * 4, 4, img->width, f) != (size_t)img->width)
				result = 2;
		if (!result && fwrite(mask, maskStride, img->height, f) != (size_t)img->height)
			result = 2;
		free(mask);
		free(img->bgra);
	}
	if (fclose(f) != 0)
		result = 2;
	return result;
}

/* -1 would mean a registered copy; none is, so it returns the evaluation days left. */
int isRegistrated(void)
{
	const char *home = getenv("HOME");
	char path[4096];
	long long firstUse = 0;
	long long days;
	time_t now = time(NULL);
	FILE *f;
	snprintf(path, sizeof path, "%s" FIRST_USE_FILE, home ? home : ".");
	f = fopen(path, "r");
	if (!f || fscanf(f, "%lld", &firstUse) != 1)
	{
		if (f)
			fclose(f);
		firstUse = now;
		f = fopen(path, "w");
		if (f)
			fprintf(f, "%lld\n", firstUse);
	}
	if (f)
		fclose(f);
	days = TRIAL_DAYS - (now - firstUse) / 86400;
	return days > 0 ? (int)days : 0;
}

/* Always refuses: 1 for an empty user number, 2 for an empty serial number, 3 otherwise. */
int RegisterUser(const char *regName, const char *regiserCode)
{
	if (!regName || !*regName)
		return 1;
	if (!regiserCode || !*regiserCode)
		return 2;
	return 3;
}
