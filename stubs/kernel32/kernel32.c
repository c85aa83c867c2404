/*
 * Stands in for the two Windows kernel32 profile (INI file) functions that
 * 004_ARKServerTool's INIHelper imports with DllImport("kernel32"):
 * GetPrivateProfileString and WritePrivateProfileString. Built as libkernel32.so
 * beside the program; Mono then loads it for "kernel32".
 *
 * As on Windows: section and key names match whatever their case, a missing key
 * gives the default, values are trimmed, at most size-1 characters are copied,
 * and a write replaces the key, or adds it at the end of its section, or appends
 * the section. Paths arrive as Windows paths: '\' is a separator too, and each
 * folder is matched whatever its case (the tool writes .\ark_server\... while
 * SteamCMD installs into ARK_Server).
 *
 * Unlike Windows, the write creates missing folders on its way: under Mono,
 * Directory.CreateDirectory with the tool's backslash path (Form1.ConfigDir) makes
 * one folder literally named "ark_server\ShooterGame\..." instead of the nested
 * folders that Windows makes.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

/* Turns a Windows path into a real one, matching each part whatever its case.
 * With create set, missing folders are made. */
static void resolve(const char *winpath, char *out, size_t outsize, int create)
{
    char buf[4096], *part, *save;
    snprintf(buf, sizeof buf, "%s", winpath);
    for (char *p = buf; *p; p++)
        if (*p == '\\')
            *p = '/';
    snprintf(out, outsize, "%s", buf[0] == '/' ? "/" : ".");
    for (part = strtok_r(buf, "/", &save); part; part = strtok_r(NULL, "/", &save)) {
        char *next = strtok_r(NULL, "", &save);
        size_t len = strlen(out);
        const char *name = part;
        DIR *d = opendir(out);
        struct dirent *e;
        while (d && (e = readdir(d)))
            if (strcasecmp(e->d_name, part) == 0) {
                name = e->d_name;
                break;
            }
        snprintf(out + len, outsize - len, "%s%s", out[len - 1] == '/' ? "" : "/", name);
        if (d)
            closedir(d);
        if (!next)
            return;
        if (create)
            mkdir(out, 0777);
        save = next;
    }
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

/* Reads the whole file into lines; returns the count (0 when missing). */
static int read_lines(const char *path, char ***lines)
{
    FILE *f = fopen(path, "r");
    char line[4096];
    int n = 0;
    *lines = NULL;
    if (!f)
        return 0;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        *lines = realloc(*lines, (n + 1) * sizeof(char *));
        (*lines)[n++] = strdup(line);
    }
    fclose(f);
    return n;
}

/* Is this line "[section]"? */
static int is_section(const char *line, const char *section)
{
    char tmp[4096], *t;
    snprintf(tmp, sizeof tmp, "%s", line);
    t = trim(tmp);
    if (*t != '[')
        return 0;
    if (!section)
        return 1;
    t[strcspn(t, "]")] = 0;
    return strcasecmp(trim(t + 1), section) == 0;
}

/* If this line is "key=value", returns the trimmed value in tmp. */
static char *key_value(const char *line, const char *key, char *tmp, size_t size)
{
    char *eq;
    snprintf(tmp, size, "%s", line);
    eq = strchr(tmp, '=');
    if (!eq)
        return NULL;
    *eq = 0;
    return strcasecmp(trim(tmp), key) == 0 ? trim(eq + 1) : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    char real[4096], tmp[4096], **lines;
    const char *value = def ? def : "";
    int n, i, in = 0;
    resolve(path, real, sizeof real, 0);
    n = read_lines(real, &lines);
    for (i = 0; i < n; i++) {
        char *v;
        if (is_section(lines[i], NULL))
            in = is_section(lines[i], section);
        else if (in && (v = key_value(lines[i], key, tmp, sizeof tmp))) {
            value = v;
            break;
        }
    }
    if (size > 0)
        snprintf(ret, size, "%s", value);
    for (i = 0; i < n; i++)
        free(lines[i]);
    free(lines);
    return size > 0 ? (int)strlen(ret) : 0;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *path)
{
    char real[4096], tmp[4096], **lines;
    int n, i, in = 0, found = -1, last = -1, done = 0;
    FILE *f;
    resolve(path, real, sizeof real, 1);
    n = read_lines(real, &lines);
    for (i = 0; i < n && found < 0; i++) {
        if (is_section(lines[i], NULL)) {
            if (in)
                break;
            in = is_section(lines[i], section);
            if (in)
                last = i;
        } else if (in && key_value(lines[i], key, tmp, sizeof tmp))
            found = i;
        else if (in && *trim(strcpy(tmp, lines[i])))
            last = i;
    }
    f = fopen(real, "w");
    if (!f)
        return 0;
    for (i = 0; i < n; i++) {
        if (i == found) {
            fprintf(f, "%s=%s\r\n", key, val);
            done = 1;
            continue;
        }
        fprintf(f, "%s\r\n", lines[i]);
        if (i == last && found < 0) {
            fprintf(f, "%s=%s\r\n", key, val);
            done = 1;
        }
    }
    if (!done)
        fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, val);
    fclose(f);
    for (i = 0; i < n; i++)
        free(lines[i]);
    free(lines);
    return 1;
}
