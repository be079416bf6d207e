/* Stand-in for the two Windows kernel32 calls the module makes on its settings file
 * (GetPrivateProfileString, WritePrivateProfileString, Unicode forms): a plain INI reader and
 * writer over UTF-8 files, so that Mono finds "kernel32" as libkernel32.so beside the program.
 * Strings come in UTF-16, as the CharSet.Unicode declarations marshal them; backslashes in the
 * file name are taken as folder separators. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>

typedef uint16_t wchar16;

static char *to_utf8(const wchar16 *s)
{
    size_t n = 0, i, o = 0;
    char *out;
    if (!s) return NULL;
    while (s[n]) n++;
    out = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        unsigned c = s[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] <= 0xDFFF) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
            out = realloc(out, n * 3 + o + 5);
        }
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

/* Copies UTF-8 text into a UTF-16 buffer of size units; answers the units written. */
static int from_utf8(const char *s, wchar16 *buf, int size)
{
    int o = 0;
    if (size <= 0) return 0;
    while (*s && o < size - 1) {
        unsigned char c = (unsigned char)*s;
        unsigned cp;
        if (c < 0x80) { cp = c; s += 1; }
        else if ((c >> 5) == 6 && s[1]) { cp = ((c & 0x1F) << 6) | (s[1] & 0x3F); s += 2; }
        else if ((c >> 4) == 14 && s[1] && s[2]) { cp = ((c & 0x0F) << 12) | ((s[1] & 0x3F) << 6) | (s[2] & 0x3F); s += 3; }
        else if (s[1] && s[2] && s[3]) { cp = ((c & 0x07) << 18) | ((s[1] & 0x3F) << 12) | ((s[2] & 0x3F) << 6) | (s[3] & 0x3F); s += 4; }
        else break;
        if (cp >= 0x10000) {
            if (o + 2 > size - 1) break;
            cp -= 0x10000;
            buf[o++] = 0xD800 + (cp >> 10);
            buf[o++] = 0xDC00 + (cp & 0x3FF);
        } else buf[o++] = (wchar16)cp;
    }
    buf[o] = 0;
    return o;
}

static char *path_of(const wchar16 *file)
{
    char *p = to_utf8(file), *c;
    for (c = p; c && *c; c++) if (*c == '\\') *c = '/';
    return p;
}

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n;
    char *text;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    text = malloc(n + 1);
    n = (long)fread(text, 1, n, f);
    text[n] = 0;
    fclose(f);
    return text;
}

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r')) *--e = 0;
    return s;
}

int GetPrivateProfileStringW(const wchar16 *app, const wchar16 *key, const wchar16 *def, wchar16 *ret, int size, const wchar16 *file)
{
    char *section = to_utf8(app), *name = to_utf8(key), *fallback = to_utf8(def), *path = path_of(file);
    char *text = path ? read_all(path) : NULL, *line, *save = NULL, *found = NULL;
    int in_section = 0, n;
    if (text && section && name) {
        for (line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
            char *l = trim(line), *eq;
            if (*l == '[') {
                char *end = strchr(l, ']');
                if (end) *end = 0;
                in_section = strcasecmp(trim(l + 1), section) == 0;
            } else if (in_section && (eq = strchr(l, '=')) != NULL) {
                *eq = 0;
                if (strcasecmp(trim(l), name) == 0) { found = trim(eq + 1); break; }
            }
        }
    }
    n = from_utf8(found ? found : (fallback ? fallback : ""), ret, size);
    free(section); free(name); free(fallback); free(path); free(text);
    return n;
}

int GetPrivateProfileString(const wchar16 *app, const wchar16 *key, const wchar16 *def, wchar16 *ret, int size, const wchar16 *file)
{
    return GetPrivateProfileStringW(app, key, def, ret, size, file);
}

int WritePrivateProfileStringW(const wchar16 *app, const wchar16 *key, const wchar16 *value, const wchar16 *file)
{
    char *section = to_utf8(app), *name = to_utf8(key), *val = to_utf8(value), *path = path_of(file);
    char *text, *line, *save = NULL;
    FILE *f;
    int in_section = 0, section_seen = 0, written = 0;
    if (!path || !section) { free(section); free(name); free(val); free(path); return 0; }
    text = read_all(path);
    f = fopen(path, "wb");
    if (!f) { free(section); free(name); free(val); free(path); free(text); return 0; }
    if (text) {
        for (line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
            char copy[4096], *l, *eq;
            strncpy(copy, line, sizeof copy - 1);
            copy[sizeof copy - 1] = 0;
            l = trim(copy);
            if (*l == '[') {
                char *end = strchr(l, ']');
                if (in_section && !written && name && val) { fprintf(f, "%s=%s\n", name, val); written = 1; }
                if (end) *end = 0;
                in_section = strcasecmp(trim(l + 1), section) == 0;
                if (in_section) section_seen = 1;
                if (in_section && !name) continue;
            } else if (in_section) {
                if (!name) continue;
                if ((eq = strchr(l, '=')) != NULL) {
                    *eq = 0;
                    if (strcasecmp(trim(l), name) == 0) {
                        if (val && !written) fprintf(f, "%s=%s\n", name, val);
                        written = 1;
                        continue;
                    }
                }
            }
            fprintf(f, "%s\n", trim(line));
        }
    }
    if (name && val && !written) {
        if (!section_seen) fprintf(f, "[%s]\n", section);
        else if (!in_section) { /* section ended before: append a new copy of it */ fprintf(f, "[%s]\n", section); }
        fprintf(f, "%s=%s\n", name, val);
    }
    fclose(f);
    free(section); free(name); free(val); free(path); free(text);
    return 1;
}

int WritePrivateProfileString(const wchar16 *app, const wchar16 *key, const wchar16 *value, const wchar16 *file)
{
    return WritePrivateProfileStringW(app, key, value, file);
}
