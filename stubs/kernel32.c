/* Linux stand-in for the two kernel32 calls that IniFile makes, WritePrivateProfileString
   and GetPrivateProfileString. It reads and writes the INI file itself. kernel32.targets
   builds it into libkernel32.so. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *readFile(const char *path, long *length)
{
    FILE *file = fopen(path, "rb");
    char *text;
    *length = 0;
    if (file)
    {
        fseek(file, 0, SEEK_END);
        *length = ftell(file);
        rewind(file);
    }
    text = malloc(*length + 1);
    if (file)
    {
        *length = fread(text, 1, *length, file);
        fclose(file);
    }
    text[*length] = 0;
    return text;
}

static void trim(const char **text, long *length)
{
    while (*length > 0 && isspace((unsigned char)**text))
    {
        (*text)++;
        (*length)--;
    }
    while (*length > 0 && isspace((unsigned char)(*text)[*length - 1]))
    {
        (*length)--;
    }
}

static int sameName(const char *text, long length, const char *name)
{
    long nameLength = strlen(name);
    trim(&text, &length);
    trim(&name, &nameLength);
    return length == nameLength && strncasecmp(text, name, length) == 0;
}

/* Returns 1 and the span of the key's line, without its line ending, when the section holds
   the key. Else sets insert to just after the section's last non-blank line, or to -1. */
static int findKey(const char *text, long length, const char *section, const char *key, long *start, long *end, long *insert)
{
    long position = 0;
    int inSection = 0;
    *insert = -1;
    while (position < length)
    {
        long lineEnd = position;
        long next;
        const char *line = text + position;
        const char *equals;
        long lineLength;
        while (lineEnd < length && text[lineEnd] != '\n')
        {
            lineEnd++;
        }
        next = lineEnd < length ? lineEnd + 1 : lineEnd;
        if (lineEnd > position && text[lineEnd - 1] == '\r')
        {
            lineEnd--;
        }
        lineLength = lineEnd - position;
        if (*line == '[')
        {
            if (inSection)
            {
                return 0;
            }
            inSection = text[lineEnd - 1] == ']' && sameName(line + 1, lineLength - 2, section);
            if (inSection)
            {
                *insert = next;
            }
        }
        else if (inSection)
        {
            equals = memchr(line, '=', lineLength);
            if (equals && sameName(line, equals - line, key))
            {
                *start = position;
                *end = lineEnd;
                return 1;
            }
            trim(&line, &lineLength);
            if (lineLength > 0)
            {
                *insert = next;
            }
        }
        position = next;
    }
    return 0;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    long length, start, end, insert;
    char *text = readFile(path, &length);
    int found = findKey(text, length, section, key, &start, &end, &insert);
    FILE *file = fopen(path, "wb");
    if (!file)
    {
        free(text);
        return 0;
    }
    if (!found)
    {
        start = end = insert < 0 ? length : insert;
    }
    fwrite(text, 1, start, file);
    if (!found && start > 0 && text[start - 1] != '\n')
    {
        fputc('\n', file);
    }
    if (!found && insert < 0)
    {
        fprintf(file, "[%s]\n", section);
    }
    fprintf(file, found ? "%s=%s" : "%s=%s\n", key, value);
    fwrite(text + end, 1, length - end, file);
    fclose(file);
    free(text);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *path)
{
    long length, start, end, insert;
    char *text = readFile(path, &length);
    const char *value = def;
    long valueLength = strlen(def);
    if (findKey(text, length, section, key, &start, &end, &insert))
    {
        value = (const char *)memchr(text + start, '=', end - start) + 1;
        valueLength = text + end - value;
        trim(&value, &valueLength);
    }
    if (valueLength > size - 1)
    {
        valueLength = size - 1;
    }
    memcpy(buffer, value, valueLength);
    buffer[valueLength] = 0;
    free(text);
    return (int)valueLength;
}
