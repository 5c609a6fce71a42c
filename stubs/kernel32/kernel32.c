/* Stand-in for the two INI calls of Windows' kernel32 that csINI makes through DllImport("kernel32"),
   which Mono lacks. Built into libkernel32.so beside MediaFuntasiaUpdate.exe by its project file.
   Sections and keys match without regard to case; backslashes in a path are taken as separators. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *unix_path(const char *path)
{
    char *copy = strdup(path), *c;
    for (c = copy; *c; c++)
        if (*c == '\\')
            *c = '/';
    return copy;
}

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *text;
    long size;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    rewind(f);
    text = malloc(size + 1);
    text[fread(text, 1, size, f)] = 0;
    fclose(f);
    return text;
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

/* Copies the line at text into buf, without its line end. */
static char *copy_line(const char *text, char *buf, size_t size)
{
    size_t n = strcspn(text, "\n");
    if (n >= size)
        n = size - 1;
    memcpy(buf, text, n);
    buf[n] = 0;
    return buf;
}

/* Returns the line that holds key in section app, or NULL. *section_end is where a new key of
   that section goes (after its last line that is not blank), or NULL when there is no such section. */
static char *find_key(char *text, const char *app, const char *key, char **section_end)
{
    char buf[1024], *line = text, *next, *t, *c;
    int in_section = 0;
    *section_end = NULL;
    for (; *line; line = next) {
        next = line + strcspn(line, "\n");
        if (*next)
            next++;
        t = trim(copy_line(line, buf, sizeof buf));
        if (*t == '[') {
            if ((c = strchr(t, ']')))
                *c = 0;
            in_section = strcasecmp(trim(t + 1), app) == 0;
        } else if (in_section && (c = strchr(t, '='))) {
            *c = 0;
            if (strcasecmp(trim(t), key) == 0)
                return line;
        }
        if (in_section && *t)
            *section_end = next;
    }
    return NULL;
}

int GetPrivateProfileString(const char *app, const char *key, const char *def, char *ret, int size, const char *file)
{
    char buf[1024], *path = unix_path(file), *text = read_file(path), *end, *line;
    const char *value = def ? def : "";
    int n;
    if (text && (line = find_key(text, app, key, &end)))
        value = trim(strchr(copy_line(line, buf, sizeof buf), '=') + 1);
    n = strlen(value);
    if (n > size - 1)
        n = size - 1;
    memcpy(ret, value, n);
    ret[n] = 0;
    free(text);
    free(path);
    return n;
}

int WritePrivateProfileString(const char *app, const char *key, const char *str, const char *file)
{
    char *path = unix_path(file), *text = read_file(path), *end, *line;
    FILE *f = fopen(path, "wb");
    if (!text)
        text = strdup("");
    if (f) {
        if ((line = find_key(text, app, key, &end))) {
            fwrite(text, 1, line - text, f);
            fprintf(f, "%s=%s%s", key, str, line + strcspn(line, "\r\n"));
        } else {
            int new_section = (end == NULL);
            if (new_section)
                end = text + strlen(text);
            fwrite(text, 1, end - text, f);
            if (end > text && end[-1] != '\n')
                fputs("\r\n", f);
            if (new_section)
                fprintf(f, "[%s]\r\n", app);
            fprintf(f, "%s=%s\r\n%s", key, str, end);
        }
        fclose(f);
    }
    free(text);
    free(path);
    return f != NULL;
}
