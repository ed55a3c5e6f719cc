/* Stand-in for the Windows library wininet.dll: only InternetGetConnectedState. It answers from
   the IPv4 route table, /proc/net/route or the file that WININET_ROUTE_TABLE names: connected means
   the table holds a default route (destination 00000000). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define INTERNET_CONNECTION_LAN 0x02

int InternetGetConnectedState(int *flags, int reserved)
{
	const char *path = getenv("WININET_ROUTE_TABLE");
	FILE *table = fopen(path != NULL ? path : "/proc/net/route", "r");
	char line[512], iface[64], destination[16];
	int connected = 0;

	(void)reserved;
	while (table != NULL && !connected && fgets(line, sizeof line, table) != NULL)
	{
		connected = sscanf(line, "%63s %15s", iface, destination) == 2 && strcmp(destination, "00000000") == 0;
	}
	if (table != NULL)
	{
		fclose(table);
	}
	*flags = connected ? INTERNET_CONNECTION_LAN : 0;
	return connected;
}
