/* Replacement of the two kernel32 profile calls that the plug-in makes, for machines without
 * Windows: reads and writes INI files by section and key, names compared without case, a
 * backslash in the path taken as a separator. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *unix_path(const char *path)
{
    char *copy = strdup(path), *p;
    for (p = copy; *p; p++)
        if (*p == '\\')
            *p = '/';
    return copy;
}

static char *trim(char *text)
{
    char *end;
    while (isspace((unsigned char)*text))
        text++;
    end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return text;
}

/* Reads the whole file; NULL when it cannot be read. */
static char *read_file(const char *path)
{
    FILE *file = fopen(path, "rb");
    char *text;
    long length;
    if (!file)
        return NULL;
    fseek(file, 0, SEEK_END);
    length = ftell(file);
    rewind(file);
    text = calloc(length + 1, 1);
    if (fread(text, 1, length, file) != (size_t)length) {
        free(text);
        text = NULL;
    }
    fclose(file);
    return text;
}

/* Whether the length characters of text give the name, spaces around them and case aside. */
static int names(const char *text, size_t length, const char *name)
{
    while (length && isspace((unsigned char)*text)) {
        text++;
        length--;
    }
    while (length && isspace((unsigned char)text[length - 1]))
        length--;
    return length == strlen(name) && strncasecmp(text, name, length) == 0;
}

/* 1 when the line is the header of the section named, 0 for another header, -1 for no header. */
static int header(const char *line, const char *section)
{
    const char *close;
    while (isspace((unsigned char)*line))
        line++;
    if (*line != '[' || !(close = strchr(line, ']')))
        return -1;
    return names(line + 1, close - line - 1, section);
}

/* Where the value starts when the line sets the key, else NULL. */
static const char *sets(const char *line, const char *key)
{
    const char *equals = strchr(line, '=');
    return equals && names(line, equals - line, key) ? equals + 1 : NULL;
}

/* Copies the value found, or the default, into a buffer of size characters: at most size - 1
 * of them and a closing NUL. Returns how many characters were copied. */
int GetPrivateProfileString(const char *section, const char *key, const char *fallback,
                            char *buffer, int size, const char *path)
{
    char *file_path = unix_path(path), *text = read_file(file_path), *line, *found = NULL;
    int in_section = 0, length;
    const char *value;
    for (line = text ? strtok(text, "\r\n") : NULL; line && !found; line = strtok(NULL, "\r\n")) {
        int kind = header(line, section);
        if (kind >= 0)
            in_section = kind;
        else if (in_section && (value = sets(line, key)))
            found = trim((char *)value);
    }
    value = found ? found : (fallback ? fallback : "");
    length = size > 0 ? (int)strlen(value) : 0;
    if (length > size - 1)
        length = size - 1;
    if (size > 0) {
        memcpy(buffer, value, length);
        buffer[length] = '\0';
    }
    free(text);
    free(file_path);
    return length;
}

/* Sets the key in the section, adding either when missing. Returns nonzero on success. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char *file_path = unix_path(path), *text = read_file(file_path), *line;
    int in_section = 0, written = 0;
    FILE *out = fopen(file_path, "wb");
    if (out) {
        for (line = text ? strtok(text, "\r\n") : NULL; line; line = strtok(NULL, "\r\n")) {
            int kind = header(line, section);
            if (kind >= 0) {
                if (in_section && !written) {
                    fprintf(out, "%s=%s\r\n", key, value);
                    written = 1;
                }
                in_section = kind;
            } else if (in_section && sets(line, key)) {
                if (!written)
                    fprintf(out, "%s=%s\r\n", key, value);
                written = 1;
                continue;
            }
            fprintf(out, "%s\r\n", line);
        }
        if (!written) {
            if (!in_section)
                fprintf(out, "[%s]\r\n", section);
            fprintf(out, "%s=%s\r\n", key, value);
        }
        fclose(out);
    }
    free(text);
    free(file_path);
    return out != NULL;
}
