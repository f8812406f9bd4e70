/*
 * Stand-in for kernel32's GetVolumeInformation, which Mono's runtime lacks. HardDriveID asks it
 * for the serial number of the system's volume; this answers with the id that the file system
 * gives that volume (statvfs's f_fsid, else the device number). Only the serial number is filled
 * in. Built by 001_FenroTix/FenroTix.csproj as libVolumeInformation.so and wired to
 * GetVolumeInformation alone by FenroTix.dll.config.
 */
#include <string.h>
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
