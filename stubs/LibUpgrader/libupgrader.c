/* Stand-in for libupgrader.dll, the native library that carries PcUpgrader's "Beltavel" messages over USB to the
 * SuperCPU bootloader. No board is here, so this library plays the bootloader: it keeps a small file tree in memory
 * (one version package, "1.0", active at start), answers each upgrader-domain request as the bootloader does
 * (message IDs of Beltavel.Upgrader.MessageId), and reports the flash and verify progress of a version select from a
 * thread, one reply at a time. Only the exports that PcUpgrader calls are here. The build compiles it with gcc into
 * libupgrader.so, which PcUpgrader.exe.config maps libupgrader.dll to under Mono. */
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef void (*listener_type)(uint8_t source_transport, uint8_t *data, uint16_t length);

enum { MAX_MESSAGE_BYTES = 506, USB_HANDLE = 1, UPGRADER_DOMAIN = 1, PROGRESS_STEP = 20, PROGRESS_PAUSE_US = 50000 };

typedef struct node {
    char name[64];
    int is_dir;
    uint8_t *data;
    long size;
    time_t time;
    struct node *parent, *children, *next;
} node;

static node *root, *cwd, *put_file, *get_file, *list_dir, *list_next;
static long get_position;
static int list_dots;
static char boot_version[64];
static listener_type listener;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* ---- MD5 (RFC 1321), for GET_FILE_CHECKSUM ---- */

static const uint32_t md5_k[64] = {
    0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee, 0xf57c0faf, 0x4787c62a, 0xa8304613, 0xfd469501,
    0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be, 0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821,
    0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa, 0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8,
    0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed, 0xa9e3e905, 0xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,
    0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c, 0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70,
    0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x04881d05, 0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
    0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039, 0x655b59c3, 0x8f0ccc92, 0xffeff47d, 0x85845dd1,
    0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1, 0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391};
static const uint8_t md5_r[16] = {7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21};

static void md5(const uint8_t *data, long size, uint8_t digest[16])
{
    uint32_t h[4] = {0x67452301, 0xefcdab89, 0x98badcfe, 0x10325476};
    long padded = (size + 8) / 64 * 64 + 64;
    uint8_t *m = calloc(padded, 1);
    memcpy(m, data, size);
    m[size] = 0x80;
    for (int i = 0; i < 8; i++)
        m[padded - 8 + i] = (uint8_t)((uint64_t)size * 8 >> (8 * i));
    for (long block = 0; block < padded; block += 64) {
        uint32_t w[16], a = h[0], b = h[1], c = h[2], d = h[3];
        for (int i = 0; i < 16; i++)
            w[i] = m[block + 4 * i] | m[block + 4 * i + 1] << 8 | m[block + 4 * i + 2] << 16 | (uint32_t)m[block + 4 * i + 3] << 24;
        for (int i = 0; i < 64; i++) {
            uint32_t f;
            int g;
            if (i < 16) { f = (b & c) | (~b & d); g = i; }
            else if (i < 32) { f = (d & b) | (~d & c); g = (5 * i + 1) % 16; }
            else if (i < 48) { f = b ^ c ^ d; g = (3 * i + 5) % 16; }
            else { f = c ^ (b | ~d); g = 7 * i % 16; }
            uint32_t t = d, x = a + f + md5_k[i] + w[g];
            int s = md5_r[i / 16 * 4 + i % 4];
            d = c;
            c = b;
            b = b + (x << s | x >> (32 - s));
            a = t;
        }
        h[0] += a; h[1] += b; h[2] += c; h[3] += d;
    }
    free(m);
    for (int i = 0; i < 16; i++)
        digest[i] = (uint8_t)(h[i / 4] >> (8 * (i % 4)));
}

/* ---- replies ---- */

static void reply(uint8_t id, const void *data, size_t length)
{
    uint8_t message[MAX_MESSAGE_BYTES];
    if (length > MAX_MESSAGE_BYTES - 1) length = MAX_MESSAGE_BYTES - 1;
    message[0] = id;
    memcpy(message + 1, data, length);
    if (listener) listener(USB_HANDLE, message, (uint16_t)(length + 1));
}

static void reply_text(uint8_t id, const char *format, ...)
{
    char text[MAX_MESSAGE_BYTES];
    va_list args;
    va_start(args, format);
    vsnprintf(text, sizeof text, format, args);
    va_end(args);
    reply(id, text, strlen(text));
}

static void succeed(void) { reply(0x81, NULL, 0); }

#define fail(...) reply_text(0x82, __VA_ARGS__)

/* ---- the file tree ---- */

static node *add_node(node *parent, const char *name, int is_dir)
{
    node *n = calloc(1, sizeof *n), **last = &parent->children;
    snprintf(n->name, sizeof n->name, "%s", name);
    n->is_dir = is_dir;
    n->time = time(NULL);
    n->parent = parent;
    while (*last) last = &(*last)->next;
    *last = n;
    return n;
}

static void free_tree(node *n)
{
    while (n->children) {
        node *child = n->children;
        n->children = child->next;
        free_tree(child);
    }
    free(n->data);
    free(n);
}

static void remove_node(node *n)
{
    node **link = &n->parent->children;
    while (*link != n) link = &(*link)->next;
    *link = n->next;
    put_file = get_file = list_dir = NULL;
    free_tree(n);
}

static node *find(const char *path)
{
    char copy[MAX_MESSAGE_BYTES], *rest;
    node *n = path[0] == '/' ? root : cwd;
    snprintf(copy, sizeof copy, "%s", path);
    for (char *part = strtok_r(copy, "/", &rest); part && n; part = strtok_r(NULL, "/", &rest)) {
        if (!strcmp(part, ".")) continue;
        if (!strcmp(part, "..")) { if (n->parent) n = n->parent; continue; }
        node *child = n->is_dir ? n->children : NULL;
        while (child && strcmp(child->name, part)) child = child->next;
        n = child;
    }
    return n;
}

/* The directory a new entry goes into; *leaf gets the new entry's name, or NULL if it cannot be one. */
static node *parent_for(const char *path, const char **leaf)
{
    char dir[MAX_MESSAGE_BYTES];
    const char *slash = strrchr(path, '/');
    node *parent = cwd;
    *leaf = slash ? slash + 1 : path;
    if (slash) {
        snprintf(dir, sizeof dir, "%.*s", (int)(slash - path), path);
        parent = slash == path ? root : find(dir);
    }
    if (!**leaf || !strcmp(*leaf, ".") || !strcmp(*leaf, "..") || strlen(*leaf) >= sizeof root->name) *leaf = NULL;
    return parent && parent->is_dir ? parent : NULL;
}

static int in_use(node *n)
{
    for (node *d = cwd; d; d = d->parent)
        if (d == n) return 1;
    return 0;
}

static void print_path(node *n, char *text, size_t size)
{
    if (n == root) { snprintf(text, size, "/"); return; }
    char parent[MAX_MESSAGE_BYTES];
    print_path(n->parent, parent, sizeof parent);
    snprintf(text, size, "%s%s%s", parent, n->parent == root ? "" : "/", n->name);
}

/* One listing line: size in columns 13-21, 'D' in column 46 for a directory, the name from column 49. */
static void reply_entry(const char *name, long size, int is_dir, time_t time)
{
    char date[16];
    strftime(date, sizeof date, "%Y-%m-%d", localtime(&time));
    reply_text(0x83, "%-10s   %9ld %-22s %c  %s", date, size, "", is_dir ? 'D' : '-', name);
}

static void boot(void)
{
    static const char image[] = "SuperCPU firmware 1.0\n";
    root = calloc(1, sizeof *root);
    root->is_dir = 1;
    root->time = time(NULL);
    node *image_file = add_node(add_node(root, "1.0", 1), "supercpu.bin", 0);
    image_file->size = sizeof image - 1;
    image_file->data = malloc(image_file->size);
    memcpy(image_file->data, image, image_file->size);
    snprintf(boot_version, sizeof boot_version, "1.0");
    cwd = root;
}

/* SELECT_BOOT_VERSION: flash the chosen version, then verify it, reporting each in steps. */
static void *flash(void *version)
{
    for (uint8_t id = 0x8B; id <= 0x8C; id++)
        for (uint8_t percent = 0; percent <= 100; percent += PROGRESS_STEP) {
            usleep(PROGRESS_PAUSE_US);
            pthread_mutex_lock(&lock);
            reply(id, &percent, 1);
            pthread_mutex_unlock(&lock);
        }
    usleep(PROGRESS_PAUSE_US);
    pthread_mutex_lock(&lock);
    snprintf(boot_version, sizeof boot_version, "%s", (char *)version);
    succeed();
    pthread_mutex_unlock(&lock);
    free(version);
    return NULL;
}

static void serve(uint8_t id, const char *text, const uint8_t *data, long length)
{
    const char *leaf;
    node *n, *parent;
    char answer[MAX_MESSAGE_BYTES];
    uint8_t digest[16];

    switch (id) {
    case 0x01: /* CHANGE_DIRECTORY */
        if (!(n = find(text)) || !n->is_dir) fail("Directory %s not found", text);
        else { cwd = n; succeed(); }
        break;
    case 0x02: /* OPEN_DIRECTORY_LIST */
        if (!(n = find(text)) || !n->is_dir) fail("Directory %s not found", text);
        else { list_dir = n; list_next = n->children; list_dots = n == root ? 0 : 2; succeed(); }
        break;
    case 0x03: /* GET_NEXT_DIRECTORY_ENTRY */
        if (!list_dir) fail("No directory is open for listing");
        else if (list_dots) { reply_entry(list_dots == 2 ? "." : "..", 0, 1, list_dir->time); list_dots--; }
        else if (list_next) {
            reply_entry(list_next->name, list_next->size, list_next->is_dir, list_next->time);
            list_next = list_next->next;
        }
        else { list_dir = NULL; succeed(); }
        break;
    case 0x05: /* OPEN_FILE_FOR_GET */
        if (!(n = find(text)) || n->is_dir) fail("File %s not found", text);
        else {
            uint8_t size[4] = {(uint8_t)n->size, (uint8_t)(n->size >> 8), (uint8_t)(n->size >> 16), (uint8_t)(n->size >> 24)};
            get_file = n;
            get_position = 0;
            reply(0x89, size, 4);
        }
        break;
    case 0x08: /* GET_FILE_DATA */
        if (!get_file) fail("No file is open for reading");
        else if (get_position >= get_file->size) { get_file = NULL; succeed(); }
        else {
            long chunk = get_file->size - get_position;
            if (chunk > MAX_MESSAGE_BYTES - 1) chunk = MAX_MESSAGE_BYTES - 1;
            reply(0x84, get_file->data + get_position, chunk);
            get_position += chunk;
        }
        break;
    case 0x06: /* OPEN_FILE_FOR_PUT */
        if (!(parent = parent_for(text, &leaf)) || !leaf) fail("Cannot create file %s", text);
        else if ((n = find(text)) && n->is_dir) fail("%s is a directory", text);
        else {
            put_file = n ? n : add_node(parent, leaf, 0);
            put_file->size = 0;
            put_file->time = time(NULL);
            succeed();
        }
        break;
    case 0x07: /* PUT_FILE_DATA */
        if (!put_file) fail("No file is open for writing");
        else {
            put_file->data = realloc(put_file->data, put_file->size + length);
            memcpy(put_file->data + put_file->size, data, length);
            put_file->size += length;
            succeed();
        }
        break;
    case 0x18: /* CLOSE_PUT_FILE */
        if (!put_file) fail("No file is open for writing");
        else { put_file = NULL; succeed(); }
        break;
    case 0x10: /* DELETE_FILE */
        if (!(n = find(text)) || n->is_dir) fail("File %s not found", text);
        else { remove_node(n); succeed(); }
        break;
    case 0x11: /* REMOVE_DIRECTORY */
        if (!(n = find(text)) || !n->is_dir) fail("Directory %s not found", text);
        else if (n->children) fail("Directory %s is not empty", text);
        else if (in_use(n)) fail("Directory %s is in use", text);
        else { remove_node(n); succeed(); }
        break;
    case 0x12: /* MAKE_DIRECTORY */
        if (!(parent = parent_for(text, &leaf)) || !leaf) fail("Cannot create directory %s", text);
        else if (find(text)) fail("%s already exists", text);
        else { add_node(parent, leaf, 1); succeed(); }
        break;
    case 0x1A: /* REMOVE_PACKAGE */
        snprintf(answer, sizeof answer, "/%s", text);  /* a version: a name at the root, wherever cwd is */
        if (!(n = find(answer)) || n->parent != root || !n->is_dir) fail("Package %s not found", text);
        else if (in_use(n)) fail("Package %s is in use", text);
        else { remove_node(n); succeed(); }
        break;
    case 0x13: /* GET_FILE_CHECKSUM */
        if (!(n = find(text)) || n->is_dir) fail("File %s not found", text);
        else { md5(n->data, n->size, digest); reply(0x88, digest, 16); }
        break;
    case 0x14: /* SELECT_BOOT_VERSION */
        snprintf(answer, sizeof answer, "/%s", text);
        if (!(n = find(answer)) || n->parent != root || !n->is_dir) fail("Version %s is not installed", text);
        else {
            pthread_t thread;
            pthread_create(&thread, NULL, flash, strdup(text));
            pthread_detach(thread);
        }
        break;
    case 0x15: /* READ_BOOT_VERSION */
        reply_text(0x86, "%s", boot_version);
        break;
    case 0x17: /* PRINT_WORKING_DIRECTORY */
        print_path(cwd, answer, sizeof answer);
        reply_text(0x87, "%s", answer);
        break;
    case 0x1B: /* GET_AVAILABLE_VERSIONS */
        answer[0] = 0;
        for (n = root->children; n; n = n->next)
            if (n->is_dir)
                snprintf(answer + strlen(answer), sizeof answer - strlen(answer), "%s%s", answer[0] ? " " : "", n->name);
        reply_text(0x8A, "%s", answer);
        break;
    case 0x1D: /* STAY_IN_BOOTLOADER */
        succeed();
        break;
    default:
        fail("Unknown request 0x%02X", id);
    }
}

/* ---- exports ---- */

int ConnectToSuperCPU(const uint8_t *guid)
{
    static const uint8_t upgrader_guid[16] = {0x17, 0xD6, 0x99, 0xFC, 0x08, 0x87, 0xED, 0x40,
                                              0xA8, 0xF1, 0xCF, 0xD3, 0xE8, 0xBE, 0xC8, 0xBB};
    if (memcmp(guid, upgrader_guid, 16)) return 0;
    pthread_mutex_lock(&lock);
    if (!root) boot();
    pthread_mutex_unlock(&lock);
    return 1;
}

/* A new session: back to the root, nothing open. */
void SetupLibUpgrader(void)
{
    pthread_mutex_lock(&lock);
    cwd = root;
    put_file = get_file = list_dir = NULL;
    pthread_mutex_unlock(&lock);
}

uint8_t GetUpgraderUsbHandle(void) { return USB_HANDLE; }

int BeltavelTransportRegisterGlobalListener(uint8_t domain, listener_type callback)
{
    if (domain != UPGRADER_DOMAIN) return 0;
    listener = callback;
    return 1;
}

int BeltavelTransportEnqueueOutputMessageRequireResponse(uint8_t handle, uint8_t domain, const uint8_t *data, uint16_t length)
{
    char text[MAX_MESSAGE_BYTES];
    if (handle != USB_HANDLE || domain != UPGRADER_DOMAIN || !root || length == 0 || length > MAX_MESSAGE_BYTES) return 0;
    snprintf(text, sizeof text, "%.*s", length - 1, (const char *)data + 1);
    pthread_mutex_lock(&lock);
    serve(data[0], text, data + 1, length - 1);
    pthread_mutex_unlock(&lock);
    return 1;
}
