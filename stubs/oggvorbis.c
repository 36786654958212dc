/* A stand-in replacement for the outside OggVorbis.dll, over libvorbisfile.
   LoadOgg decodes a whole .ogg file to 16-bit signed little-endian PCM into the block *data
   points at, growing it with realloc (the caller made it with Marshal.AllocHGlobal, which is
   malloc on Mono/Linux, and frees it with FreeHGlobal). Each grown block is stored back in
   *data at once, so *data stays valid to free even on failure. Returns the PCM size in bytes,
   0 on failure. */
#include <stdlib.h>
#include <vorbis/vorbisfile.h>

int LoadOgg(const char *fileName, void **data)
{
    OggVorbis_File vf;
    long size = 0, cap = 0;
    int section;

    if (ov_fopen(fileName, &vf) != 0)
        return 0;

    for (;;) {
        if (cap - size < 4096) {
            long newCap = cap ? cap * 2 : 65536;
            void *p = realloc(*data, newCap);
            if (!p) { ov_clear(&vf); return 0; }
            *data = p;
            cap = newCap;
        }
        long n = ov_read(&vf, (char *)*data + size, (int)(cap - size), 0, 2, 1, &section);
        if (n == 0) break;                  /* end of file */
        if (n == OV_HOLE) continue;         /* a gap in the data: keep going */
        if (n < 0) { ov_clear(&vf); return 0; }
        size += n;
    }
    ov_clear(&vf);
    return (int)size;
}
