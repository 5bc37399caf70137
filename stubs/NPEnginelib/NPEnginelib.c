/*
 * Stand-in for NPEnginelib, the filter engine of the service, which can't be had here.
 * It exports the functions that the service's DllImports name and keeps its whole state in one
 * text file, NPEngine.dat, beside this library. Every call locks the file, reads it, works and
 * writes it back, so what one call (or process) stores the next one reads.
 * Arrays and strings it returns stay its own (one buffer per function and thread) unless a Free
 * function exists for them. BOOL results are 4-byte ints.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
typedef int BOOL;

/* Layouts of the structs the C# side marshals. */
typedef struct { int id; char guid[64]; char name[256]; int is_standart; int m[12]; } Policy;
typedef struct { int id; char guid[64]; char name[256]; int m[12]; } PolicySaveData;
typedef struct { int id; int cuid; char name[512]; } Category;
typedef struct { int id; int cuid; } CategorySaveData;
typedef struct { char url[512]; long long start; long long stop; } StructListURL;
typedef struct { char term[256]; } TermsInfo;
typedef struct { int id; char name[128]; } FileTypeInfo;
typedef struct { int id; int type_id; char name[64]; char description[256]; } FileExtensionInfo;
typedef struct { short check_success; short monitoring; short url_is_process; int type_domain;
                 unsigned n_categories; int categories[256]; } CheckParams;
typedef struct { char username[256]; char domain[512]; char page[512]; char params[1024];
                 int allow_act; int traffic; long long datetime; int search; int scheme;
                 int n_categories; int categories[10]; } LogUrlInfo;

/* Policy.m[] indexes, in the order of the C# fields. */
enum { M_KNOWN, M_UNKNOWN, M_INDEFINITE, M_COOKIES, M_SAFESEARCH, M_CONTENT, M_BANNER,
       M_DYNAMIC, M_POST, M_PROCESSING, M_STEALTH, M_VIEWHTML, M_COUNT };

enum { STATUS_DISABLE, STATUS_ACTIVE, STATUS_STOP, STATUS_PAUSE };
#define LIST_BLACK (-1)
#define LIST_WHITE 0
#define MAX_LOG 5000
#define VERSION_RAW 0x02000100
#define VERSION_DISPLAY "2.0.1.0"
#define DEFAULT_POLICY_GUID "5b0c8b9e-1f0e-4c57-9a43-3d1e6a2f7c01"

/* The engine's categories, in the order of Engine.StandartCategories; cuid = 100 + index. */
static const char *category_names[] = {
    "Порнография", "Социальные сети", "Мессенджеры", "Варез", "Нецензурная лексика", "Сленг",
    "Игры", "Казино", "Алкоголь", "Табак", "Рефераты", "Нижнее бельё", "Анонимайзеры", "Работа",
    "Чаты", "Реклама", "Наркотики", "Медицина", "Частные страницы", "Юмор", "Сайты знакомств",
    "Форумы", "Насилие", "Терроризм", "Почта", "Федеральный список", "Реестр запрещённых сайтов",
    "Белый список", "Вредоносные сайты" };
#define CATEGORY_COUNT ((int)(sizeof category_names / sizeof category_names[0]))
#define CUID(index) (100 + (index))
/* Categories the standard policy blocks: Porno, Casino, Drugs, Murder, Terrorism, Federal,
   RosReestr, Harmful. */
static const int standard_blocked[] = { 0, 7, 16, 22, 23, 25, 26, 28 };

static const FileTypeInfo file_types[] = {
    { 1, "Исполняемые файлы" }, { 2, "Архивы" }, { 3, "Документы" }, { 4, "Мультимедиа" } };
static const FileExtensionInfo file_extensions[] = {
    { 1, 1, "exe", "Программа Windows" }, { 2, 1, "msi", "Установщик Windows" },
    { 3, 1, "bat", "Пакетный файл" }, { 4, 1, "apk", "Приложение Android" },
    { 5, 2, "zip", "Архив ZIP" }, { 6, 2, "rar", "Архив RAR" }, { 7, 2, "7z", "Архив 7-Zip" },
    { 8, 3, "pdf", "Документ PDF" }, { 9, 3, "doc", "Документ Word" }, { 10, 3, "docx", "Документ Word" },
    { 11, 4, "mp3", "Аудио MP3" }, { 12, 4, "mp4", "Видео MP4" }, { 13, 4, "torrent", "Торрент-файл" } };
#define COUNT(a) ((int)(sizeof a / sizeof a[0]))

/* ------------------------------------------------------------------------------------------ */
/* State, as read from the data file. */

typedef struct { char guid[64]; int value; } GuidValue;                 /* allowed cuid, blocked ext */
typedef struct { char guid[64]; int list; StructListURL url; } ListEntry;
typedef struct { char host[256]; int cuid; } SiteEntry;

static struct {
    int status; double period; long long pause_until; char boot_id[64];
    char default_guid[64]; char install_guid[64];
    int npolicies; Policy *policies;
    int nallowed; GuidValue *allowed;
    int nurls; ListEntry *urls;
    int nexts; GuidValue *exts;
    int nsites; SiteEntry *sites;
    int nlog; LogUrlInfo *log;
    char *raw_log; size_t raw_log_size;                          /* the journal, when unread */
} db;

/* Only the journal's calls read its records; every other call carries its lines through as they
   are, which keeps the proxy's per-request calls from parsing the whole journal. */
static int with_journal;

static int lock_fd = -1;

static const char *data_path(const char *suffix)
{
    static __thread char path[4096];
    Dl_info info;
    char *slash;
    if (!dladdr((void *)data_path, &info) || !info.dli_fname) {
        snprintf(path, sizeof path, "NPEngine.dat%s", suffix);
        return path;
    }
    snprintf(path, sizeof path, "%s", info.dli_fname);
    slash = strrchr(path, '/');
    snprintf(slash ? slash + 1 : path, sizeof path - (slash ? (size_t)(slash + 1 - path) : 0), "NPEngine.dat%s", suffix);
    return path;
}

static void copy_str(char *dst, size_t size, const char *src)
{
    size_t i = 0;
    for (; src && src[i] && i + 1 < size; i++)
        dst[i] = (src[i] == '\t' || src[i] == '\n' || src[i] == '\r') ? ' ' : src[i];
    dst[i] = 0;
}

static void *grow(void *array, int count, size_t size)
{
    return realloc(array, (size_t)(count + 1) * size);
}

static void free_db(void)
{
    free(db.policies); free(db.allowed); free(db.urls); free(db.exts); free(db.sites); free(db.log); free(db.raw_log);
    memset(&db, 0, sizeof db);
}

static void read_boot_id(char *out, size_t size)
{
    FILE *f = fopen("/proc/sys/kernel/random/boot_id", "r");
    out[0] = 0;
    if (f) {
        if (fgets(out, (int)size, f))
            out[strcspn(out, "\n")] = 0;
        fclose(f);
    }
}

/* Splits a line at tabs in place; returns the number of fields. */
static int split(char *line, char **fields, int max)
{
    int n = 0;
    line[strcspn(line, "\n")] = 0;
    while (n < max) {
        fields[n++] = line;
        line = strchr(line, '\t');
        if (!line)
            break;
        *line++ = 0;
    }
    return n;
}

static void parse_ints(const char *text, int *values, int max)
{
    for (int i = 0; i < max && text && *text; i++) {
        values[i] = (int)strtol(text, (char **)&text, 10);
        if (*text == ',')
            text++;
    }
}

static BOOL load(void)
{
    FILE *f = fopen(data_path(""), "r");
    char *line = NULL, *fl[24];
    size_t cap = 0;
    free_db();
    if (!f)
        return 0;
    while (getline(&line, &cap, f) > 0) {
        int n;
        if (!with_journal && !strncmp(line, "log\t", 4)) {
            size_t length = strlen(line);
            db.raw_log = realloc(db.raw_log, db.raw_log_size + length);
            memcpy(db.raw_log + db.raw_log_size, line, length);
            db.raw_log_size += length;
            continue;
        }
        n = split(line, fl, 24);
        if (!strcmp(fl[0], "status") && n >= 5) {
            db.status = atoi(fl[1]); db.period = atof(fl[2]); db.pause_until = atoll(fl[3]);
            copy_str(db.boot_id, sizeof db.boot_id, fl[4]);
        } else if (!strcmp(fl[0], "default") && n >= 2) {
            copy_str(db.default_guid, sizeof db.default_guid, fl[1]);
        } else if (!strcmp(fl[0], "installation") && n >= 2) {
            copy_str(db.install_guid, sizeof db.install_guid, fl[1]);
        } else if (!strcmp(fl[0], "policy") && n >= 6) {
            Policy *p;
            db.policies = grow(db.policies, db.npolicies, sizeof *p);
            p = &db.policies[db.npolicies++];
            memset(p, 0, sizeof *p);
            p->id = atoi(fl[1]); copy_str(p->guid, sizeof p->guid, fl[2]);
            p->is_standart = atoi(fl[3]); parse_ints(fl[4], p->m, M_COUNT);
            copy_str(p->name, sizeof p->name, fl[5]);
        } else if ((!strcmp(fl[0], "allow") || !strcmp(fl[0], "ext")) && n >= 3) {
            int is_allow = fl[0][0] == 'a';
            GuidValue **array = is_allow ? &db.allowed : &db.exts;
            int *count = is_allow ? &db.nallowed : &db.nexts;
            *array = grow(*array, *count, sizeof **array);
            copy_str((*array)[*count].guid, 64, fl[1]);
            (*array)[(*count)++].value = atoi(fl[2]);
        } else if (!strcmp(fl[0], "url") && n >= 6) {
            ListEntry *e;
            db.urls = grow(db.urls, db.nurls, sizeof *e);
            e = &db.urls[db.nurls++];
            memset(e, 0, sizeof *e);
            copy_str(e->guid, sizeof e->guid, fl[1]); e->list = atoi(fl[2]);
            e->url.start = atoll(fl[3]); e->url.stop = atoll(fl[4]);
            copy_str(e->url.url, sizeof e->url.url, fl[5]);
        } else if (!strcmp(fl[0], "site") && n >= 3) {
            db.sites = grow(db.sites, db.nsites, sizeof *db.sites);
            copy_str(db.sites[db.nsites].host, sizeof db.sites[0].host, fl[1]);
            db.sites[db.nsites++].cuid = atoi(fl[2]);
        } else if (!strcmp(fl[0], "log") && n >= 8) {
            LogUrlInfo *e;
            db.log = grow(db.log, db.nlog, sizeof *e);
            e = &db.log[db.nlog++];
            memset(e, 0, sizeof *e);
            e->datetime = atoll(fl[1]); e->allow_act = atoi(fl[2]); e->n_categories = atoi(fl[3]);
            if (e->n_categories < 0 || e->n_categories > 10)
                e->n_categories = 0;
            parse_ints(fl[4], e->categories, e->n_categories);
            copy_str(e->username, sizeof e->username, fl[5]);
            copy_str(e->domain, sizeof e->domain, fl[6]);
            copy_str(e->page, sizeof e->page, fl[7]);
        }
    }
    free(line);
    fclose(f);
    return 1;
}

static BOOL save(void)
{
    char tmp[4096], final_path[4096];
    FILE *f;
    int i, j;
    snprintf(tmp, sizeof tmp, "%s", data_path(".tmp"));
    snprintf(final_path, sizeof final_path, "%s", data_path(""));
    f = fopen(tmp, "w");
    if (!f)
        return 0;
    fprintf(f, "status\t%d\t%.6f\t%lld\t%s\n", db.status, db.period, db.pause_until, db.boot_id);
    fprintf(f, "default\t%s\ninstallation\t%s\n", db.default_guid, db.install_guid);
    for (i = 0; i < db.npolicies; i++) {
        Policy *p = &db.policies[i];
        fprintf(f, "policy\t%d\t%s\t%d\t", p->id, p->guid, p->is_standart);
        for (j = 0; j < M_COUNT; j++)
            fprintf(f, j ? ",%d" : "%d", p->m[j]);
        fprintf(f, "\t%s\n", p->name);
    }
    for (i = 0; i < db.nallowed; i++)
        fprintf(f, "allow\t%s\t%d\n", db.allowed[i].guid, db.allowed[i].value);
    for (i = 0; i < db.nexts; i++)
        fprintf(f, "ext\t%s\t%d\n", db.exts[i].guid, db.exts[i].value);
    for (i = 0; i < db.nurls; i++)
        fprintf(f, "url\t%s\t%d\t%lld\t%lld\t%s\n", db.urls[i].guid, db.urls[i].list,
                db.urls[i].url.start, db.urls[i].url.stop, db.urls[i].url.url);
    for (i = 0; i < db.nsites; i++)
        fprintf(f, "site\t%s\t%d\n", db.sites[i].host, db.sites[i].cuid);
    if (db.raw_log_size)
        fwrite(db.raw_log, 1, db.raw_log_size, f);
    for (i = db.nlog > MAX_LOG ? db.nlog - MAX_LOG : 0; i < db.nlog; i++) {
        LogUrlInfo *e = &db.log[i];
        fprintf(f, "log\t%lld\t%d\t%d\t", e->datetime, e->allow_act, e->n_categories);
        for (j = 0; j < e->n_categories; j++)
            fprintf(f, j ? ",%d" : "%d", e->categories[j]);
        fprintf(f, "\t%s\t%s\t%s\n", e->username, e->domain, e->page);
    }
    if (fclose(f) != 0)
        return 0;
    return rename(tmp, final_path) == 0;
}

/* Each call runs between begin() and end(); begin fails when there is no data file. */
static BOOL begin(void)
{
    lock_fd = open(data_path(".lock"), O_CREAT | O_RDWR, 0644);
    if (lock_fd >= 0)
        flock(lock_fd, LOCK_EX);
    return load();
}

static BOOL end(BOOL result, BOOL changed)
{
    if (changed && !save())
        result = 0;
    free_db();
    if (lock_fd >= 0)
        close(lock_fd);
    lock_fd = -1;
    return result;
}

/* The engine is not thread safe; this serializes the threads of one process. */
static pthread_mutex_t engine_mutex = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
#define BEGIN() pthread_mutex_lock(&engine_mutex); if (!begin()) return end_unlock(0, 0)
#define BEGIN_JOURNAL() pthread_mutex_lock(&engine_mutex); with_journal = 1; if (!begin()) return end_unlock(0, 0)
#define END(result, changed) return end_unlock(result, changed)
static BOOL end_unlock(BOOL result, BOOL changed)
{
    result = end(result, changed);
    with_journal = 0;
    pthread_mutex_unlock(&engine_mutex);
    return result;
}

static Policy *find_policy(const char *guid)
{
    for (int i = 0; guid && i < db.npolicies; i++)
        if (!strcasecmp(db.policies[i].guid, guid))
            return &db.policies[i];
    return NULL;
}

/* Appends an empty policy with the next free id; pointers into db.policies are stale after it. */
static Policy *add_policy(const char *guid)
{
    Policy *p;
    int id = 0;
    for (int i = 0; i < db.npolicies; i++)
        if (db.policies[i].id > id)
            id = db.policies[i].id;
    db.policies = grow(db.policies, db.npolicies, sizeof *db.policies);
    p = &db.policies[db.npolicies++];
    memset(p, 0, sizeof *p);
    p->id = id + 1;
    copy_str(p->guid, sizeof p->guid, guid);
    return p;
}

/* Removes the entries of a guid from a guid/value table. */
static void remove_values(GuidValue *array, int *count, const char *guid)
{
    int kept = 0;
    for (int i = 0; i < *count; i++)
        if (strcasecmp(array[i].guid, guid))
            array[kept++] = array[i];
    *count = kept;
}

static void add_value(GuidValue **array, int *count, const char *guid, int value)
{
    *array = grow(*array, *count, sizeof **array);
    copy_str((*array)[*count].guid, 64, guid);
    (*array)[(*count)++].value = value;
}

/* Copies what a policy owns (categories, lists, blocked extensions) to another guid. */
static void copy_policy_data(const char *from, const char *to)
{
    int i, n;
    for (i = 0, n = db.nallowed; i < n; i++)
        if (!strcasecmp(db.allowed[i].guid, from))
            add_value(&db.allowed, &db.nallowed, to, db.allowed[i].value);
    for (i = 0, n = db.nexts; i < n; i++)
        if (!strcasecmp(db.exts[i].guid, from))
            add_value(&db.exts, &db.nexts, to, db.exts[i].value);
    for (i = 0, n = db.nurls; i < n; i++)
        if (!strcasecmp(db.urls[i].guid, from)) {
            db.urls = grow(db.urls, db.nurls, sizeof *db.urls);
            db.urls[db.nurls] = db.urls[i];
            copy_str(db.urls[db.nurls++].guid, 64, to);
        }
}

static void remove_policy_data(const char *guid)
{
    int kept = 0;
    remove_values(db.allowed, &db.nallowed, guid);
    remove_values(db.exts, &db.nexts, guid);
    for (int i = 0; i < db.nurls; i++)
        if (strcasecmp(db.urls[i].guid, guid))
            db.urls[kept++] = db.urls[i];
    db.nurls = kept;
}

static int is_allowed(const char *guid, int cuid)
{
    for (int i = 0; i < db.nallowed; i++)
        if (db.allowed[i].value == cuid && !strcasecmp(db.allowed[i].guid, guid))
            return 1;
    return 0;
}

static Category category_at(int index)
{
    Category c;
    memset(&c, 0, sizeof c);
    c.id = index + 1;
    c.cuid = CUID(index);
    copy_str(c.name, sizeof c.name, category_names[index]);
    return c;
}

/* A library-owned buffer per function and thread, grown as needed. */
#define OWNED_BUFFER(type, name) static __thread type *name; static __thread size_t name##_size
static void *own(void **buffer, size_t *size, size_t needed)
{
    if (needed == 0)
        needed = 1;
    if (*size < needed) {
        *buffer = realloc(*buffer, needed);
        *size = needed;
    }
    memset(*buffer, 0, needed);
    return *buffer;
}
#define OWN(name, count) own((void **)&name, &name##_size, (size_t)(count) * sizeof *name)

/* ------------------------------------------------------------------------------------------ */
/* Database. */

EXPORT BOOL InitializationFilterDB(void)
{
    BOOL ok;
    pthread_mutex_lock(&engine_mutex);
    lock_fd = open(data_path(".lock"), O_CREAT | O_RDWR, 0644);
    if (lock_fd >= 0)
        flock(lock_fd, LOCK_EX);
    free_db();
    db.status = STATUS_DISABLE;
    db.policies = calloc(1, sizeof *db.policies);
    db.npolicies = 1;
    db.policies[0].id = 1;
    copy_str(db.policies[0].guid, 64, DEFAULT_POLICY_GUID);
    copy_str(db.policies[0].name, 256, "Стандартный");
    db.policies[0].is_standart = 1;
    db.policies[0].m[M_KNOWN] = 4;
    db.policies[0].m[M_UNKNOWN] = 2;
    db.policies[0].m[M_INDEFINITE] = 2;
    db.policies[0].m[M_COOKIES] = 1;
    db.policies[0].m[M_PROCESSING] = 1;
    copy_str(db.default_guid, 64, DEFAULT_POLICY_GUID);
    for (int i = 0; i < CATEGORY_COUNT; i++) {
        int blocked = 0;
        for (int j = 0; j < COUNT(standard_blocked); j++)
            blocked |= standard_blocked[j] == i;
        if (!blocked)
            add_value(&db.allowed, &db.nallowed, DEFAULT_POLICY_GUID, CUID(i));
    }
    ok = end_unlock(1, 1);
    return ok;
}

/* ------------------------------------------------------------------------------------------ */
/* Status, version, installation. */

static void expire_pause(BOOL *changed)
{
    char boot_id[64];
    if (db.status != STATUS_PAUSE)
        return;
    read_boot_id(boot_id, sizeof boot_id);
    if ((db.pause_until > 0 && time(NULL) >= db.pause_until) ||
        (db.pause_until < 0 && strcmp(boot_id, db.boot_id))) {
        db.status = STATUS_ACTIVE;
        db.period = 0;
        db.pause_until = 0;
        *changed = 1;
    }
}

/* A pause of period minutes ends by itself; a period of -1 pauses until the machine restarts. */
EXPORT void ChangeStatusFilter(int status, double period)
{
    pthread_mutex_lock(&engine_mutex);
    if (!begin()) {
        end_unlock(0, 0);
        return;
    }
    db.status = status;
    db.period = status == STATUS_PAUSE ? period : 0;
    db.pause_until = 0;
    db.boot_id[0] = 0;
    if (status == STATUS_PAUSE && period < 0) {
        db.pause_until = -1;
        read_boot_id(db.boot_id, sizeof db.boot_id);
    } else if (status == STATUS_PAUSE && period > 0) {
        db.pause_until = (long long)time(NULL) + (long long)(period * 60.0 + 0.5);
    }
    end_unlock(1, 1);
}

/* The period given back is what is left of a pause, in minutes. */
EXPORT void GetStatusFilter(int *status, double *period)
{
    BOOL changed = 0;
    *status = STATUS_DISABLE;
    *period = 0;
    pthread_mutex_lock(&engine_mutex);
    if (begin()) {
        expire_pause(&changed);
        *status = db.status;
        *period = db.pause_until > 0 ? (double)(db.pause_until - time(NULL)) / 60.0 : db.period;
    }
    end_unlock(1, changed);
}

EXPORT void GetVersionDraroVia(int *version, int *typeCF)
{
    *version = VERSION_RAW;
    *typeCF = 1;
}

EXPORT const char *GetVersionDisplayDraroVia(void)
{
    return VERSION_DISPLAY;
}

/* Licences come only from the licence server, which refuses here: nothing is ever stored. */
EXPORT BOOL PutLicenseDraroVia(const char *licence, const char *login)
{
    (void)licence; (void)login;
    return 0;
}

EXPORT const char *GetGuidInstallation(void)
{
    static __thread char guid[64];
    guid[0] = 0;
    pthread_mutex_lock(&engine_mutex);
    if (begin())
        copy_str(guid, sizeof guid, db.install_guid);
    end_unlock(1, 0);
    return guid;
}

/* Masks every occurrence of term in query with '*'; TRUE when one was found. */
EXPORT BOOL TermReplaceInParam(const char *term, char *query)
{
    size_t length = term ? strlen(term) : 0;
    BOOL found = 0;
    char *at = query;
    if (!length || !query)
        return 0;
    while ((at = strcasestr(at, term)) != NULL) {
        memset(at, '*', length);
        at += length;
        found = 1;
    }
    return found;
}

/* ------------------------------------------------------------------------------------------ */
/* Policies. */

EXPORT BOOL GetPolicies(Policy ***policies, int *count)
{
    OWNED_BUFFER(Policy, copies);
    OWNED_BUFFER(Policy *, pointers);
    BEGIN();
    OWN(copies, db.npolicies);
    OWN(pointers, db.npolicies);
    for (int i = 0; i < db.npolicies; i++) {
        copies[i] = db.policies[i];
        pointers[i] = &copies[i];
    }
    *policies = pointers;
    *count = db.npolicies;
    END(1, 0);
}

static BOOL return_policy(Policy *found, Policy **out)
{
    static __thread Policy copy;
    if (!found) {
        *out = NULL;
        return 0;
    }
    copy = *found;
    *out = &copy;
    return 1;
}

EXPORT BOOL GetPolicy(const char *guid, Policy **out)
{
    BOOL ok;
    BEGIN();
    ok = return_policy(find_policy(guid), out);
    END(ok, 0);
}

/* Every user works under the default policy. */
EXPORT BOOL GetPolicyByUser(const char *usid, Policy **out)
{
    BOOL ok;
    (void)usid;
    BEGIN();
    ok = return_policy(find_policy(db.default_guid), out);
    END(ok, 0);
}

/* An empty name keeps the policy's name. */
EXPORT BOOL SavePolicy(const PolicySaveData *data)
{
    Policy *p;
    BEGIN();
    p = find_policy(data->guid);
    if (!p)
        END(0, 0);
    if (data->name[0])
        copy_str(p->name, sizeof p->name, data->name);
    memcpy(p->m, data->m, sizeof p->m);
    END(1, 1);
}

EXPORT const char *GetPolicyDefault(void)
{
    static __thread char guid[64];
    guid[0] = 0;
    pthread_mutex_lock(&engine_mutex);
    if (begin())
        copy_str(guid, sizeof guid, db.default_guid);
    end_unlock(1, 0);
    return guid;
}

EXPORT BOOL PutPolicyDefault(const char *guid)
{
    Policy *p;
    BEGIN();
    p = find_policy(guid);
    if (!p)
        END(0, 0);
    copy_str(db.default_guid, sizeof db.default_guid, p->guid);
    END(1, 1);
}

/* The standard policies and the default one stay. */
EXPORT BOOL RemovePolicy(const char *guid)
{
    Policy *p;
    BEGIN();
    p = find_policy(guid);
    if (!p || p->is_standart || !strcasecmp(p->guid, db.default_guid))
        END(0, 0);
    remove_policy_data(p->guid);
    *p = db.policies[--db.npolicies];
    END(1, 1);
}

/* A new, editable policy with the base's settings, categories, lists and blocked extensions. */
EXPORT BOOL CreatePolicyOnBase(const char *guid, const char *base_guid)
{
    Policy *base, *p;
    int id;
    BEGIN();
    base = find_policy(base_guid);
    if (!base || !guid || !*guid || find_policy(guid))
        END(0, 0);
    id = add_policy(guid)->id;
    base = find_policy(base_guid);
    p = find_policy(guid);
    *p = *base;
    p->id = id;
    p->is_standart = 0;
    copy_str(p->guid, sizeof p->guid, guid);
    snprintf(p->name, sizeof p->name, "%.200s (копия)", base->name);
    copy_policy_data(base->guid, p->guid);
    END(1, 1);
}

/* ------------------------------------------------------------------------------------------ */
/* Policy export and import: one XML element per policy. */

static void xml_escape(char *out, size_t size, const char *in)
{
    size_t n = 0;
    for (; *in && n + 7 < size; in++) {
        const char *entity = *in == '&' ? "&amp;" : *in == '<' ? "&lt;" : *in == '>' ? "&gt;" : *in == '"' ? "&quot;" : NULL;
        if (entity)
            n += (size_t)sprintf(out + n, "%s", entity);
        else
            out[n++] = *in;
    }
    out[n] = 0;
}

static void xml_unescape(char *text)
{
    static const char *entities[][2] = { { "&amp;", "&" }, { "&lt;", "<" }, { "&gt;", ">" }, { "&quot;", "\"" } };
    char *out = text;
    while (*text) {
        int matched = 0;
        for (int i = 0; i < 4 && !matched; i++) {
            size_t length = strlen(entities[i][0]);
            if (!strncmp(text, entities[i][0], length)) {
                *out++ = entities[i][1][0];
                text += length;
                matched = 1;
            }
        }
        if (!matched)
            *out++ = *text++;
    }
    *out = 0;
}

/* The value of attribute name in the element that starts at tag, unescaped, into out. */
static BOOL xml_attribute(const char *tag, const char *name, char *out, size_t size)
{
    char pattern[64];
    const char *end = strchr(tag, '>'), *at, *close;
    snprintf(pattern, sizeof pattern, " %s=\"", name);
    at = strstr(tag, pattern);
    if (!at || (end && at > end))
        return 0;
    at += strlen(pattern);
    close = strchr(at, '"');
    if (!close || (size_t)(close - at) >= size)
        return 0;
    memcpy(out, at, (size_t)(close - at));
    out[close - at] = 0;
    xml_unescape(out);
    return 1;
}

EXPORT const char *ExportPolicyToString(const char *guid)
{
    OWNED_BUFFER(char, xml);
    char name[1600], url[3100];
    size_t n = 0, needed;
    Policy *p;
    int i;
    pthread_mutex_lock(&engine_mutex);
    if (!begin() || !(p = find_policy(guid))) {
        end_unlock(0, 0);
        return NULL;
    }
    needed = 2048 + (size_t)(db.nallowed + db.nexts) * 32 + (size_t)db.nurls * 3200;
    OWN(xml, needed);
    xml_escape(name, sizeof name, p->name);
    n += (size_t)sprintf(xml + n, "<policy guid=\"%s\" name=\"%s\" settings=\"", p->guid, name);
    for (i = 0; i < M_COUNT; i++)
        n += (size_t)sprintf(xml + n, i ? ",%d" : "%d", p->m[i]);
    n += (size_t)sprintf(xml + n, "\">\n");
    for (i = 0; i < db.nallowed; i++)
        if (!strcasecmp(db.allowed[i].guid, p->guid))
            n += (size_t)sprintf(xml + n, "<allow cuid=\"%d\"/>\n", db.allowed[i].value);
    for (i = 0; i < db.nexts; i++)
        if (!strcasecmp(db.exts[i].guid, p->guid))
            n += (size_t)sprintf(xml + n, "<ext id=\"%d\"/>\n", db.exts[i].value);
    for (i = 0; i < db.nurls; i++)
        if (!strcasecmp(db.urls[i].guid, p->guid)) {
            xml_escape(url, sizeof url, db.urls[i].url.url);
            n += (size_t)sprintf(xml + n, "<url list=\"%d\" start=\"%lld\" stop=\"%lld\" href=\"%s\"/>\n",
                                 db.urls[i].list, db.urls[i].url.start, db.urls[i].url.stop, url);
        }
    sprintf(xml + n, "</policy>");
    end_unlock(1, 0);
    return xml;
}

/* Creates or replaces the policy of the exported text; an imported policy is editable. */
EXPORT BOOL ImportPolicyFromString(const char *xml)
{
    char guid[64], name[1024], settings[256], value[1024];
    const char *tag;
    Policy *p;
    BEGIN();
    if (!xml || strncmp(xml, "<policy ", 8) || !xml_attribute(xml, "guid", guid, sizeof guid) ||
        !xml_attribute(xml, "name", name, sizeof name) || !xml_attribute(xml, "settings", settings, sizeof settings))
        END(0, 0);
    p = find_policy(guid);
    if (p)
        remove_policy_data(p->guid);
    else
        p = add_policy(guid);
    copy_str(p->name, sizeof p->name, name);
    parse_ints(settings, p->m, M_COUNT);
    for (tag = strstr(xml, "<allow "); tag; tag = strstr(tag + 1, "<allow "))
        if (xml_attribute(tag, "cuid", value, sizeof value))
            add_value(&db.allowed, &db.nallowed, guid, atoi(value));
    for (tag = strstr(xml, "<ext "); tag; tag = strstr(tag + 1, "<ext "))
        if (xml_attribute(tag, "id", value, sizeof value))
            add_value(&db.exts, &db.nexts, guid, atoi(value));
    for (tag = strstr(xml, "<url "); tag; tag = strstr(tag + 1, "<url ")) {
        ListEntry e;
        memset(&e, 0, sizeof e);
        copy_str(e.guid, sizeof e.guid, guid);
        if (!xml_attribute(tag, "href", e.url.url, sizeof e.url.url))
            continue;
        if (xml_attribute(tag, "list", value, sizeof value)) e.list = atoi(value);
        if (xml_attribute(tag, "start", value, sizeof value)) e.url.start = atoll(value);
        if (xml_attribute(tag, "stop", value, sizeof value)) e.url.stop = atoll(value);
        db.urls = grow(db.urls, db.nurls, sizeof *db.urls);
        db.urls[db.nurls++] = e;
    }
    END(1, 1);
}

/* ------------------------------------------------------------------------------------------ */
/* Categories and terms. */

EXPORT BOOL GetStandartCategory(int index, Category *data)
{
    if (index < 0 || index >= CATEGORY_COUNT)
        return 0;
    *data = category_at(index);
    return 1;
}

EXPORT BOOL GetAllCategories(Category **categories, int *count)
{
    OWNED_BUFFER(Category, all);
    OWN(all, CATEGORY_COUNT);
    for (int i = 0; i < CATEGORY_COUNT; i++)
        all[i] = category_at(i);
    *categories = all;
    *count = CATEGORY_COUNT;
    return 1;
}

/* The categories that the policy allows. */
EXPORT BOOL GetPolicyCategories(const char *guid, Category **categories, int *count)
{
    OWNED_BUFFER(Category, allowed);
    int n = 0;
    BEGIN();
    if (!find_policy(guid))
        END(0, 0);
    OWN(allowed, CATEGORY_COUNT);
    for (int i = 0; i < CATEGORY_COUNT; i++)
        if (is_allowed(guid, CUID(i)))
            allowed[n++] = category_at(i);
    *categories = allowed;
    *count = n;
    END(1, 0);
}

/* The list given is the categories the policy allows from now on. */
EXPORT BOOL SavePolicyCategories(const char *guid, const CategorySaveData *categories, int count)
{
    Policy *p;
    BEGIN();
    p = find_policy(guid);
    if (!p)
        END(0, 0);
    remove_values(db.allowed, &db.nallowed, p->guid);
    for (int i = 0; i < count; i++)
        if (!is_allowed(p->guid, categories[i].cuid))
            add_value(&db.allowed, &db.nallowed, p->guid, categories[i].cuid);
    END(1, 1);
}

/* The term service has nothing newer than the version asked for. */
EXPORT long long GetTermsFromOSF(const char *guid_install, long long current_version, TermsInfo **terms, int *count)
{
    (void)guid_install;
    *terms = NULL;
    *count = 0;
    return current_version;
}

/* ------------------------------------------------------------------------------------------ */
/* Black and white lists. */

EXPORT BOOL GetListURLs(const char *guid, int *count, StructListURL **urls, int list)
{
    OWNED_BUFFER(StructListURL, found);
    int n = 0;
    BEGIN();
    if (!find_policy(guid))
        END(0, 0);
    OWN(found, db.nurls);
    for (int i = 0; i < db.nurls; i++)
        if (db.urls[i].list == list && !strcasecmp(db.urls[i].guid, guid))
            found[n++] = db.urls[i].url;
    *urls = found;
    *count = n;
    END(1, 0);
}

/* Replaces the policy's list with the entries given. */
EXPORT BOOL PutListURLs(const char *guid, int count, const StructListURL *urls, int list)
{
    int kept = 0;
    Policy *p;
    BEGIN();
    p = find_policy(guid);
    if (!p)
        END(0, 0);
    for (int i = 0; i < db.nurls; i++)
        if (db.urls[i].list != list || strcasecmp(db.urls[i].guid, p->guid))
            db.urls[kept++] = db.urls[i];
    db.nurls = kept;
    db.urls = realloc(db.urls, (size_t)(db.nurls + count + 1) * sizeof *db.urls);
    for (int i = 0; i < count; i++) {
        ListEntry *e = &db.urls[db.nurls++];
        memset(e, 0, sizeof *e);
        copy_str(e->guid, sizeof e->guid, p->guid);
        e->list = list;
        e->url = urls[i];
        copy_str(e->url.url, sizeof e->url.url, urls[i].url);
    }
    END(1, 1);
}

/* ------------------------------------------------------------------------------------------ */
/* File types and blocked extensions. */

EXPORT BOOL GetFileTypes(FileTypeInfo **types, int *count)
{
    *types = malloc(sizeof file_types);
    memcpy(*types, file_types, sizeof file_types);
    *count = COUNT(file_types);
    return 1;
}

EXPORT void FreeFileTypes(FileTypeInfo *types) { free(types); }

EXPORT BOOL GetFileExtensions(FileExtensionInfo **extensions, int *count)
{
    *extensions = malloc(sizeof file_extensions);
    memcpy(*extensions, file_extensions, sizeof file_extensions);
    *count = COUNT(file_extensions);
    return 1;
}

EXPORT void FreeFileExtensions(FileExtensionInfo *extensions) { free(extensions); }

EXPORT BOOL GetPolicyBlockedExtensions(const char *guid, int **ids, int *count)
{
    int n = 0;
    BEGIN();
    if (!find_policy(guid))
        END(0, 0);
    *ids = malloc((size_t)(db.nexts + 1) * sizeof **ids);
    for (int i = 0; i < db.nexts; i++)
        if (!strcasecmp(db.exts[i].guid, guid))
            (*ids)[n++] = db.exts[i].value;
    *count = n;
    END(1, 0);
}

EXPORT void FreeBlockedExtensions(int *ids) { free(ids); }

/* Unknown extension ids are dropped. */
EXPORT BOOL SavePolicyBlockedExtensions(const char *guid, const int *ids, int count)
{
    Policy *p;
    BEGIN();
    p = find_policy(guid);
    if (!p)
        END(0, 0);
    remove_values(db.exts, &db.nexts, p->guid);
    for (int i = 0; i < count; i++)
        for (int j = 0; j < COUNT(file_extensions); j++)
            if (file_extensions[j].id == ids[i])
                add_value(&db.exts, &db.nexts, p->guid, ids[i]);
    END(1, 1);
}

EXPORT BOOL GetPolicyBlockedExtensionNames(const char *guid, char ***names, int *count)
{
    int n = 0;
    BEGIN();
    if (!find_policy(guid))
        END(0, 0);
    *names = calloc((size_t)db.nexts + 1, sizeof **names);
    for (int i = 0; i < db.nexts; i++)
        for (int j = 0; j < COUNT(file_extensions); j++)
            if (file_extensions[j].id == db.exts[i].value && !strcasecmp(db.exts[i].guid, guid))
                (*names)[n++] = strdup(file_extensions[j].name);
    *count = n;
    END(1, 0);
}

EXPORT void FreeBlockedExtensionNames(char **names, int count)
{
    for (int i = 0; names && i < count; i++)
        free(names[i]);
    free(names);
}

/* ------------------------------------------------------------------------------------------ */
/* URL check and journal. */

/* host is pattern itself or one of its subdomains. */
static int host_matches(const char *host, const char *pattern)
{
    size_t h = strlen(host), p = strlen(pattern);
    if (!p)
        return 0;
    if (h == p)
        return !strcasecmp(host, pattern);
    return h > p && host[h - p - 1] == '.' && !strcasecmp(host + h - p, pattern);
}

/* A list entry may carry a scheme and a path: only its host counts. A '*' at its start or end
   stands for any text there ("*.site.com", "site*"). */
static int list_matches(const char *host, const char *entry)
{
    char pattern[512];
    const char *start = strstr(entry, "://");
    size_t h = strlen(host), p;
    int lead, trail;
    copy_str(pattern, sizeof pattern, start ? start + 3 : entry);
    pattern[strcspn(pattern, "/:?#")] = 0;
    p = strlen(pattern);
    lead = p > 1 && pattern[0] == '*';
    trail = p > 1 && pattern[p - 1] == '*';
    if (!lead && !trail)
        return host_matches(host, pattern);
    pattern[p - trail] = 0;
    p -= lead + trail;
    if (lead && trail)
        return strcasestr(host, pattern + 1) != NULL;
    if (lead)
        return h >= p && !strcasecmp(host + h - p, pattern + 1);
    return !strncasecmp(host, pattern, p);
}

/* Under the policy: white list allows (category 0), black list blocks (category -1), a site's
   category that the policy does not allow blocks with that category; anything else is allowed. */
EXPORT BOOL CheckURL(const char *guid, const char *host, CheckParams *params)
{
    Policy *p;
    int i;
    memset(params, 0, sizeof *params);
    params->check_success = 1;
    BEGIN();
    p = find_policy(guid);
    if (!p)
        END(0, 0);
    for (int list = LIST_WHITE; list >= LIST_BLACK; list--)
        for (i = 0; i < db.nurls; i++)
            if (db.urls[i].list == list && !strcasecmp(db.urls[i].guid, p->guid) && list_matches(host, db.urls[i].url.url)) {
                params->check_success = list == LIST_WHITE;
                params->n_categories = 1;
                params->categories[0] = list;
                END(1, 0);
            }
    for (i = 0; i < db.nsites && params->n_categories < 256; i++)
        if (host_matches(host, db.sites[i].host)) {
            params->categories[params->n_categories++] = db.sites[i].cuid;
            if (!is_allowed(p->guid, db.sites[i].cuid))
                params->check_success = 0;
        }
    END(1, 0);
}

EXPORT BOOL SaveLogUrl(const LogUrlInfo *info)
{
    BEGIN_JOURNAL();
    db.log = grow(db.log, db.nlog, sizeof *db.log);
    db.log[db.nlog] = *info;
    if (db.log[db.nlog].n_categories < 0 || db.log[db.nlog].n_categories > 10)
        db.log[db.nlog].n_categories = 0;
    db.nlog++;
    END(1, 1);
}

/* The newest max records from..to (Unix seconds), oldest first. */
EXPORT BOOL GetLogUrls(long long from, long long to, int max, LogUrlInfo **records, int *count)
{
    OWNED_BUFFER(LogUrlInfo, found);
    int n = 0, first;
    BEGIN_JOURNAL();
    OWN(found, db.nlog);
    for (int i = 0; i < db.nlog; i++)
        if (db.log[i].datetime >= from && db.log[i].datetime <= to)
            found[n++] = db.log[i];
    first = max > 0 && n > max ? n - max : 0;
    *records = found + first;
    *count = n - first;
    END(1, 0);
}

EXPORT BOOL ClearLogUrls(void)
{
    BEGIN_JOURNAL();
    db.nlog = 0;
    END(1, 1);
}
