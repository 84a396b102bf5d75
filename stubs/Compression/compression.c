/*
 * compression.c - stand-in for the app's native decompression library
 * ("Compression", P/Invoked by 002_TalvetixIPSDroid/src/Native/CompressionLib.cs).
 * The real library is not available; this decodes the format of
 * /work/shared/beacon-protocol.md, "Compressed readings":
 *
 *   payload  = a run of blocks [N][N bytes], N = 0..255
 *   block    = independent LZSS bit stream, read MSB first:
 *              1 + 8 bits             literal byte
 *              0 + 8 bits + 4 bits    back-reference: (distance - 1), (length - 1)
 *   Each block has its own 256-byte circular window, zero-filled at the start.
 *   A reference copies `length` bytes, one at a time, from `distance` bytes
 *   back from the current output position of the block (overlap allowed);
 *   positions before the block start read the zeros of the window.
 *   Fewer than 8 trailing bits of a block are padding and are ignored.
 *
 * Result codes: 0 ok, 1 bad arguments, 2 block length runs past the end of
 * the input, 3 token cut off inside a block, 4 out of memory. On error the
 * return value is NULL and the size 0. The output buffer stays valid until the
 * next decompress_data or release_decoder call, which frees it.
 * Not thread-safe (one decoder, as the app uses it).
 * Build: gcc -shared -fPIC -O2 -o libCompression.so compression.c
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

static unsigned char *g_out;

void release_decoder(void)
{
    free(g_out);
    g_out = NULL;
}

void initialize_decoder(void) { release_decoder(); }

/* Reads n bits MSB first from blk (len bytes) at *bitpos; -1 if not enough. */
static int read_bits(const unsigned char *blk, size_t len, size_t *bitpos, int n)
{
    int v = 0;
    if (*bitpos + (size_t)n > len * 8)
        return -1;
    while (n-- > 0) {
        v = (v << 1) | ((blk[*bitpos >> 3] >> (7 - (*bitpos & 7))) & 1);
        (*bitpos)++;
    }
    return v;
}

/* Decodes one block into out, returns bytes written or -1 on a cut-off token. */
static long decode_block(const unsigned char *blk, size_t len, unsigned char *out)
{
    unsigned char win[256];
    unsigned char pos = 0;         /* output position in the block, wraps at 256 */
    size_t bitpos = 0;
    long n = 0;

    memset(win, 0, sizeof win);
    while (len * 8 - bitpos >= 8) {
        int tag = read_bits(blk, len, &bitpos, 1);
        if (tag == 1) {
            int c = read_bits(blk, len, &bitpos, 8);
            if (c < 0)
                return -1;
            win[pos++] = out[n++] = (unsigned char)c;
        } else {
            int dist = read_bits(blk, len, &bitpos, 8) + 1;   /* 0 if cut off */
            int count = read_bits(blk, len, &bitpos, 4) + 1;
            if (dist == 0 || count == 0)
                return -1;
            while (count-- > 0) {
                unsigned char c = win[(unsigned char)(pos - dist)];
                win[pos++] = out[n++] = c;
            }
        }
    }
    return n;
}

void *decompress_data(void *compressedData, int32_t compressedDataSize,
                      int32_t *decompressedDataSize, int32_t *result)
{
    const unsigned char *in = compressedData;
    size_t size = compressedDataSize > 0 ? (size_t)compressedDataSize : 0, i = 0;
    long total = 0;

    release_decoder();
    *decompressedDataSize = 0;
    if (compressedDataSize < 0 || compressedDataSize > INT32_MAX / 10 || (in == NULL && size > 0)) {
        *result = 1;
        return NULL;
    }
    /* A reference yields 16 bytes per 13 bits, so 10 output bytes per input byte is enough. */
    g_out = malloc(size * 10 + 1);   /* never NULL on success, even for empty output */
    if (g_out == NULL) {
        *result = 4;
        return NULL;
    }
    while (i < size) {
        size_t n = in[i++];
        long got;
        if (n > size - i) {
            *result = 2;
            release_decoder();
            return NULL;
        }
        got = decode_block(in + i, n, g_out + total);
        if (got < 0) {
            *result = 3;
            release_decoder();
            return NULL;
        }
        total += got;
        i += n;
    }
    *decompressedDataSize = (int32_t)total;
    *result = 0;
    return g_out;
}
