/* Stand-in for termb.dll, the ID card reader's driver (a device that can't be had here).
 * Only the functions ConsoleApplication2 calls. The card on the reader is the UTF-8 file named
 * by IDCARD_FILE, key=value lines: name, sex, nation, birthday, address, cardId, police,
 * validStart, validEnd. Each time the file is written anew, a card is placed and read once.
 * Build: gcc -shared -fPIC -o stubs/libtermb.so stubs/termb.c */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static const char *keys[] = {"name", "sex", "nation", "birthday", "address", "cardId", "police", "validStart", "validEnd"};
#define NKEYS 9
static char fields[NKEYS][256];
static struct timespec lastTime;
static ino_t lastInode;
static int loaded;

static void copyOut(char *dest, const char *src, int size)
{
    if (size <= 0) return;
    strncpy(dest, src, size - 1);
    dest[size - 1] = '\0';
}

int InitCommExt(void)
{
    /* 1001 is the first USB port; no card file means no reader was found. */
    return getenv("IDCARD_FILE") ? 1001 : 0;
}

int Authenticate(void)
{
    const char *path = getenv("IDCARD_FILE");
    struct stat st;
    char line[512];
    if (!path || stat(path, &st) != 0) return -1;
    if (st.st_ino == lastInode && st.st_mtim.tv_sec == lastTime.tv_sec && st.st_mtim.tv_nsec == lastTime.tv_nsec)
        return -1;
    FILE *f = fopen(path, "r");
    if (!f) return -1;
    memset(fields, 0, sizeof fields);
    while (fgets(line, sizeof line, f)) {
        char *key = strncmp(line, "\xEF\xBB\xBF", 3) == 0 ? line + 3 : line; /* UTF-8 BOM */
        char *eq = strchr(key, '=');
        if (!eq) continue;
        *eq = '\0';
        eq[1 + strcspn(eq + 1, "\r\n")] = '\0';
        for (int i = 0; i < NKEYS; i++)
            if (strcmp(key, keys[i]) == 0) copyOut(fields[i], eq + 1, sizeof fields[i]);
    }
    fclose(f);
    lastInode = st.st_ino;
    lastTime = st.st_mtim;
    loaded = 1;
    return 1;
}

int Read_Content(int index)
{
    return loaded ? 1 : 0;
}

int GetCardInfo(int index, char *value)
{
    if (index < 0 || index >= NKEYS) return 0;
    /* The caller's buffer holds 128 bytes. */
    copyOut(value, fields[index], 128);
    return 1;
}

int getEffectedDate(char *data, int cbData)
{
    copyOut(data, fields[7], cbData);
    return 1;
}

int getExpiredDate(char *data, int cbData)
{
    copyOut(data, fields[8], cbData);
    return 1;
}
