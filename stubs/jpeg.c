/*
 * Stand-in for the Windows JPEG writer DLL (jpeg.dll / jpeg64.dll) that MainForm.SaveAsJpeg and
 * SaveAsJpeg64 call, which can't be had here. It writes the buffer through Debian's libjpeg.
 * buf holds height rows of `row` bytes, the bottom image row first; 3 bytes B, G, R a pixel,
 * or 1 gray byte when gray. Returns 0 when the file can't be written.
 */
#include <stdio.h>
#include <stdlib.h>
#include <iconv.h>
#include <jpeglib.h>

/* The file name comes as UTF-16 (LPWStr); fopen wants UTF-8. */
static char *utf8_name(const unsigned short *name)
{
	size_t n = 0;
	while (name[n]) {
		n++;
	}
	size_t in_left = n * 2, out_left = n * 3 + 1;
	char *in = (char *)name, *out = calloc(out_left, 1), *p = out;
	iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
	iconv(cd, &in, &in_left, &p, &out_left);
	iconv_close(cd);
	return out;
}

int SaveAsJpeg(const unsigned short *filename, int quality, int gray, int row, int width, int height, unsigned char *buf)
{
	char *name = utf8_name(filename);
	FILE *fp = fopen(name, "wb");
	free(name);
	if (!fp) {
		return 0;
	}

	struct jpeg_compress_struct cinfo;
	struct jpeg_error_mgr jerr;
	cinfo.err = jpeg_std_error(&jerr);
	jpeg_create_compress(&cinfo);
	jpeg_stdio_dest(&cinfo, fp);
	cinfo.image_width = width;
	cinfo.image_height = height;
	cinfo.input_components = gray ? 1 : 3;
	cinfo.in_color_space = gray ? JCS_GRAYSCALE : JCS_RGB;
	jpeg_set_defaults(&cinfo);
	jpeg_set_quality(&cinfo, quality, TRUE);
	jpeg_start_compress(&cinfo, TRUE);

	unsigned char *line = malloc((size_t)width * 3);
	while (cinfo.next_scanline < cinfo.image_height) {
		unsigned char *src = buf + (size_t)(height - 1 - cinfo.next_scanline) * row;
		for (int x = 0; x < width && !gray; x++) {
			line[x * 3] = src[x * 3 + 2];
			line[x * 3 + 1] = src[x * 3 + 1];
			line[x * 3 + 2] = src[x * 3];
		}
		jpeg_write_scanlines(&cinfo, gray ? &src : &line, 1);
	}
	free(line);

	jpeg_finish_compress(&cinfo);
	jpeg_destroy_compress(&cinfo);
	return fclose(fp) == 0;
}

int SaveAsJpeg64(const unsigned short *filename, int quality, int gray, int row, int width, int height, unsigned char *buf)
{
	return SaveAsJpeg(filename, quality, gray, row, width, height, buf);
}
