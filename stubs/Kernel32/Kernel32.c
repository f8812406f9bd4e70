/*
 * Stand-in for the kernel32 functions that Mono's runtime lacks and the parts call:
 * GetVolumeInformation (HardDriveID, 001) and QueryPerformanceFrequency / QueryPerformanceCounter
 * (PrecisionTimer, 002). The volume's serial number is the id that the file system gives it
 * (statvfs's f_fsid, else the device number); only the serial number is filled in. The
 * performance counter is the monotonic clock in nanoseconds. Built by stubs/NativeStandIns.targets
 * as libKernel32StandIn.so and wired function by function by FenroTix.dll.config and
 * Welmetia.dll.config.
 */
#include <string.h>
#include <time.h>
#include <sys/stat.h>
#include <sys/statvfs.h>

int GetVolumeInformation(const char *rootPathName, void *volumeNameBuffer, unsigned int volumeNameSize,
	unsigned int *volumeSerialNumber, unsigned int *maximumComponentLength, unsigned int *fileSystemFlags,
	void *fileSystemNameBuffer, unsigned int fileSystemNameSize)
{
	struct statvfs vfs;
	struct stat st;
	unsigned long long id;

	if (rootPathName == NULL || statvfs(rootPathName, &vfs) != 0 || stat(rootPathName, &st) != 0)
		return 0;

	id = (unsigned long long)vfs.f_fsid;
	if (id == 0)
		id = (unsigned long long)st.st_dev;

	*volumeSerialNumber = (unsigned int)(id ^ (id >> 32));
	*maximumComponentLength = (unsigned int)vfs.f_namemax;
	*fileSystemFlags = 0;
	return 1;
}

int QueryPerformanceFrequency(long long *frequency)
{
	*frequency = 1000000000LL;
	return 1;
}

int QueryPerformanceCounter(long long *count)
{
	struct timespec now;

	if (clock_gettime(CLOCK_MONOTONIC, &now) != 0)
		return 0;
	*count = (long long)now.tv_sec * 1000000000LL + now.tv_nsec;
	return 1;
}
