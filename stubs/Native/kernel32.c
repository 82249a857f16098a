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

/* Whether the line opens the section named. */
static int is_section(char *line, const char *section, int *is_header)
{
    char *name = trim(line), *close;
    *is_header = name[0] == '[' && (close = strchr(name, ']')) != NULL;
    if (!*is_header)
        return 0;
    *close = '\0';
    return strcasecmp(trim(name + 1), section) == 0;
}

/* The value of the key when the line sets it, else NULL. */
static char *key_value(char *line, const char *key)
{
    char *equals = strchr(line, '=');
    if (!equals)
        return NULL;
    *equals = '\0';
    return strcasecmp(trim(line), key) == 0 ? trim(equals + 1) : NULL;
}

/* Copies the value found, or the default, into a buffer of size characters: at most size - 1
 * of them and a closing NUL. Returns how many characters were copied. */
int GetPrivateProfileString(const char *section, const char *key, const char *fallback,
                            char *buffer, int size, const char *path)
{
    char *file_path = unix_path(path), *text = read_file(file_path), *line, *found = NULL;
    int in_section = 0, is_header, length;
    const char *value;
    for (line = text ? strtok(text, "\r\n") : NULL; line && !found; line = strtok(NULL, "\r\n")) {
        char copy[4096];
        strncpy(copy, line, sizeof copy - 1);
        copy[sizeof copy - 1] = '\0';
        int opens = is_section(copy, section, &is_header);
        if (is_header)
            in_section = opens;
        else if (in_section)
            found = key_value(line, key);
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
    int in_section = 0, written = 0, is_header;
    FILE *out = fopen(file_path, "wb");
    if (out) {
        for (line = text ? strtok(text, "\r\n") : NULL; line; line = strtok(NULL, "\r\n")) {
            char copy[4096];
            strncpy(copy, line, sizeof copy - 1);
            copy[sizeof copy - 1] = '\0';
            int opens = is_section(copy, section, &is_header);
            if (is_header && in_section && !written) {
                fprintf(out, "%s=%s\r\n", key, value);
                written = 1;
            }
            if (is_header)
                in_section = opens;
            strcpy(copy, line);
            if (in_section && !is_header && key_value(copy, key)) {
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
