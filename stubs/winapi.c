/* Stand-in for the two Windows DLL calls that Mono cannot make: wininet.dll's
   InternetGetConnectedState and kernel32's GetVolumeInformation. Built into the output folder
   as libwinapi.so and mapped by CymeRel.exe.config. */
#include <ifaddrs.h>
#include <net/if.h>
#include <string.h>
#include <sys/statvfs.h>

/* Connected when a network interface other than loopback is up. */
int InternetGetConnectedState(int *description, int reserved)
{
    struct ifaddrs *list, *i;
    int connected = 0;
    *description = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (i = list; i; i = i->ifa_next)
        if ((i->ifa_flags & IFF_UP) && !(i->ifa_flags & IFF_LOOPBACK))
            connected = 1;
    freeifaddrs(list);
    return connected;
}

/* The serial number of the file system that holds the root directory (drive letters do not
   exist here). Names and flags are left empty. */
long GetVolumeInformation(const char *path, char *volumeName, unsigned volumeNameSize,
                          unsigned *serialNumber, unsigned *maximumComponentLength,
                          unsigned *fileSystemFlags, char *fileSystemName, unsigned fileSystemNameSize)
{
    struct statvfs info;
    if (statvfs("/", &info) != 0)
        return 0;
    *serialNumber = (unsigned)info.f_fsid;
    *maximumComponentLength = (unsigned)info.f_namemax;
    *fileSystemFlags = 0;
    return 1;
}
