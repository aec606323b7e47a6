/*
 * Stand-in for the USB side of Windows (setupapi's device interface listing; kernel32's
 * CreateFile, ReadFile, WriteFile, GetOverlappedResult and CancelIo on a printer's pipes), which
 * these machines lack. Mapped with Mono's dllmap in Telrivia.Printers.dll.config.
 *
 * The devices are listed in the file that TELRIVIA_USB_DEVICES names, one a line:
 * "vid_XXXX,pid_XXXX,SERIAL,PORT", where PORT is the loopback port of a printer stand-in. A device's
 * interface path is \\?\usb#VID&PID#SERIAL#{a5dcbf10-6530-11d2-901f-00c04fb951ed}. Opening
 * PATH\PIPE01 (write) and PATH\PIPE00 (read) joins both pipes to one TCP connection to that port.
 * Writes complete at once; a read with nothing to read is pending (ERROR_IO_PENDING), and
 * GetOverlappedResult completes it when data arrives (ERROR_IO_INCOMPLETE until then; 0 bytes when
 * the printer closed the connection). CancelIo drops a pending read. Opening a device's read pipe
 * again ends the reads of its older read handle (ERROR_OPERATION_ABORTED), as closing it would.
 * Errors are reported through errno, which Mono hands back as the last Win32 error.
 */
#include <arpa/inet.h>
#include <errno.h>
#include <netinet/in.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_OPERATION_ABORTED 995
#define ERROR_IO_INCOMPLETE 996
#define ERROR_IO_PENDING 997
#define ERROR_GEN_FAILURE 31

typedef struct Device {
    char path[256];
    int port, fd, readGeneration;
    struct Device *next;
} Device;

typedef struct {
    Device *device;
    int write, generation;
    uint8_t *pending;
    uint32_t pendingCount;
} Handle;

typedef struct {
    int count;
    char paths[32][256];
} DeviceInfoSet;

typedef struct {
    int32_t cbSize;
    uint8_t interfaceClassGuid[16];
    int32_t flags;
    void *reserved;
} DeviceInterfaceData;

static pthread_mutex_t sLock = PTHREAD_MUTEX_INITIALIZER;
static Device *sDevices;

/* Reads the device list; calls found(path, port) for each device. */
static void list_devices(void (*found)(const char *, int, void *), void *context)
{
    const char *file = getenv("TELRIVIA_USB_DEVICES");
    FILE *list = file ? fopen(file, "r") : NULL;
    char line[256], vid[64], pid[64], serial[64], path[256];
    int port;
    while (list && fgets(line, sizeof line, list)) {
        if (sscanf(line, " %63[^,],%63[^,],%63[^,],%d", vid, pid, serial, &port) == 4) {
            snprintf(path, sizeof path, "\\\\?\\usb#%s&%s#%s#{a5dcbf10-6530-11d2-901f-00c04fb951ed}", vid, pid, serial);
            found(path, port, context);
        }
    }
    if (list)
        fclose(list);
}

static void add_to_set(const char *path, int port, void *context)
{
    DeviceInfoSet *set = context;
    if (set->count < 32)
        strcpy(set->paths[set->count++], path);
}

void *SetupDiGetClassDevs(const void *classGuid, const void *enumerator, void *parent, uint32_t flags)
{
    DeviceInfoSet *set = calloc(1, sizeof(DeviceInfoSet));
    list_devices(add_to_set, set);
    return set;
}

int SetupDiEnumDeviceInterfaces(DeviceInfoSet *set, void *deviceInfo, const void *guid, uint32_t index,
                                DeviceInterfaceData *data)
{
    if (index >= (uint32_t)set->count) {
        errno = ERROR_NO_MORE_ITEMS;
        return 0;
    }
    memcpy(data->interfaceClassGuid, guid, 16);
    data->flags = 1; /* SPINT_ACTIVE */
    data->reserved = (void *)(intptr_t)(index + 1);
    return 1;
}

/* SP_DEVICE_INTERFACE_DETAIL_DATA_W: a DWORD cbSize, then the UTF-16 path. */
int SetupDiGetDeviceInterfaceDetail(DeviceInfoSet *set, DeviceInterfaceData *data, uint8_t *detail, int size,
                                    int *required, void *deviceInfo)
{
    const char *path = set->paths[(intptr_t)data->reserved - 1];
    int needed = 4 + 2 * ((int)strlen(path) + 1);
    if (required)
        *required = needed;
    if (detail == NULL || size < needed) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    for (size_t i = 0; i <= strlen(path); i++) {
        detail[4 + 2 * i] = (uint8_t)path[i];
        detail[5 + 2 * i] = 0;
    }
    return 1;
}

int SetupDiDestroyDeviceInfoList(DeviceInfoSet *set)
{
    free(set);
    return 1;
}

typedef struct {
    const char *path;
    int port;
} Lookup;

static void find_port(const char *path, int port, void *context)
{
    Lookup *lookup = context;
    if (strcasecmp(path, lookup->path) == 0)
        lookup->port = port;
}

static Handle *open_pipe(const char *name)
{
    char path[256];
    const char *pipe = strrchr(name, '/');
    const char *backslash = strrchr(name, '\\');
    if (pipe == NULL || (backslash != NULL && backslash > pipe))
        pipe = backslash;
    if (pipe == NULL || (size_t)(pipe - name) >= sizeof path)
        return NULL;
    memcpy(path, name, pipe - name);
    path[pipe - name] = 0;
    pipe++;
    if (strcasecmp(pipe, "PIPE00") != 0 && strcasecmp(pipe, "PIPE01") != 0)
        return NULL;

    Lookup lookup = { path, 0 };
    list_devices(find_port, &lookup);
    if (lookup.port == 0)
        return NULL;

    Device *device = sDevices;
    while (device != NULL && strcasecmp(device->path, path) != 0)
        device = device->next;
    if (device == NULL) {
        device = calloc(1, sizeof(Device));
        strcpy(device->path, path);
        device->fd = -1;
        device->next = sDevices;
        sDevices = device;
    }
    if (device->fd < 0 || device->port != lookup.port) {
        struct sockaddr_in address = { 0 };
        address.sin_family = AF_INET;
        address.sin_port = htons((uint16_t)lookup.port);
        address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
        int fd = socket(AF_INET, SOCK_STREAM, 0);
        if (connect(fd, (struct sockaddr *)&address, sizeof address) != 0) {
            close(fd);
            return NULL;
        }
        if (device->fd >= 0)
            close(device->fd);
        device->fd = fd;
        device->port = lookup.port;
    }
    Handle *handle = calloc(1, sizeof(Handle));
    handle->device = device;
    handle->write = strcasecmp(pipe, "PIPE01") == 0;
    if (!handle->write)
        handle->generation = ++device->readGeneration;
    return handle;
}

void *CreateFile(const char *name, uint32_t access, uint32_t share, void *security, uint32_t disposition,
                 uint32_t flags, void *templateFile)
{
    pthread_mutex_lock(&sLock);
    Handle *handle = open_pipe(name);
    pthread_mutex_unlock(&sLock);
    if (handle == NULL) {
        errno = ERROR_FILE_NOT_FOUND;
        return (void *)(intptr_t)-1;
    }
    return handle;
}

void *CreateFileA(const char *name, uint32_t access, uint32_t share, void *security, uint32_t disposition,
                  uint32_t flags, void *templateFile)
{
    return CreateFile(name, access, share, security, disposition, flags, templateFile);
}

int WriteFile(Handle *handle, const uint8_t *buffer, uint32_t count, uint32_t *written, void *overlapped)
{
    uint32_t sent = 0;
    while (sent < count) {
        ssize_t n = send(handle->device->fd, buffer + sent, count - sent, MSG_NOSIGNAL);
        if (n <= 0) {
            errno = ERROR_GEN_FAILURE;
            return 0;
        }
        sent += (uint32_t)n;
    }
    if (written)
        *written = sent;
    return 1;
}

/* Completes the pending read if data (or the end of the connection) is there. */
static int complete_read(Handle *handle, uint32_t *read)
{
    if (handle->generation != handle->device->readGeneration) {
        handle->pending = NULL;
        errno = ERROR_OPERATION_ABORTED;
        return 0;
    }
    struct pollfd poller = { handle->device->fd, POLLIN, 0 };
    if (poll(&poller, 1, 0) <= 0) {
        errno = ERROR_IO_INCOMPLETE;
        return 0;
    }
    ssize_t n = recv(handle->device->fd, handle->pending, handle->pendingCount, 0);
    handle->pending = NULL;
    if (n < 0) {
        errno = ERROR_GEN_FAILURE;
        return 0;
    }
    if (read)
        *read = (uint32_t)n;
    return 1;
}

int ReadFile(Handle *handle, uint8_t *buffer, uint32_t count, uint32_t *read, void *overlapped)
{
    handle->pending = buffer;
    handle->pendingCount = count;
    if (complete_read(handle, read))
        return 1;
    if (errno == ERROR_IO_INCOMPLETE)
        errno = ERROR_IO_PENDING;
    return 0;
}

int GetOverlappedResult(Handle *handle, void *overlapped, uint32_t *transferred, int wait)
{
    if (handle->write) {
        return 1;
    }
    if (handle->pending == NULL) {
        errno = ERROR_OPERATION_ABORTED;
        return 0;
    }
    while (!complete_read(handle, transferred)) {
        if (!wait || errno != ERROR_IO_INCOMPLETE)
            return 0;
        usleep(10000);
    }
    return 1;
}

int CancelIo(Handle *handle)
{
    handle->pending = NULL;
    return 1;
}
