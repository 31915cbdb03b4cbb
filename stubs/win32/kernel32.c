/* Stand-in for the process functions of kernel32.dll that HyperLyrics calls (Mono has none): a
   process handle is the process id, and memory is read with process_vm_readv. */
#define _GNU_SOURCE
#include <errno.h>
#include <signal.h>
#include <stdint.h>
#include <sys/uio.h>

/* Returns a handle, or 0 when no such process exists. */
intptr_t OpenProcess(unsigned dwDesiredAccess, int bInheritHandle, unsigned dwProcessId)
{
	if (dwProcessId == 0 || (kill(dwProcessId, 0) != 0 && errno != EPERM))
		return 0;
	return dwProcessId;
}

/* Non-zero when all nSize bytes were read; on failure errno tells why. */
int ReadProcessMemory(intptr_t hProcess, intptr_t lpBaseAddress, void *lpBuffer, unsigned nSize,
		      intptr_t *lpNumberOfBytesRead)
{
	struct iovec local = { lpBuffer, nSize }, remote = { (void *)lpBaseAddress, nSize };
	ssize_t read = process_vm_readv((pid_t)hProcess, &local, 1, &remote, 1, 0);
	*lpNumberOfBytesRead = read < 0 ? 0 : read;
	return read == (ssize_t)nSize;
}

int CloseHandle(intptr_t hObject)
{
	return hObject != 0;
}
