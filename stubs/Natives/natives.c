/* Stand-in for the game's native plugin, the functions linked into the player under "__Internal" that
 * src/BindAdTool.cs binds and PluginManager reaches: web view, clipboard, banners, store page, app version,
 * TapJoy and the native downloaders. Each call that asks for something outside the program is reported to managed
 * code through the recorder that Natives.cs registers; the answers are plain: nothing is downloaded, no TapJoy
 * amount is earned. Strings handed back are malloc'ed, as the .NET marshaller frees them. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*recorder_fn)(const char *what);

static recorder_fn recorder;
static int web_view_showing;

void natives_set_recorder(recorder_fn fn)
{
	recorder = fn;
}

static void record(const char *what, const char *arg)
{
	if (recorder == NULL)
		return;
	if (arg == NULL) {
		recorder(what);
		return;
	}
	size_t length = strlen(what) + 1 + strlen(arg) + 1;
	char *line = malloc(length);
	strcpy(line, what);
	strcat(line, " ");
	strcat(line, arg);
	recorder(line);
	free(line);
}

/* ---- web view ---- */

void _ShowWebActivity(const char *url)
{
	record("show web view", url);
	web_view_showing = 1;
}

void _CloseWebView(void)
{
	record("close web view", NULL);
	web_view_showing = 0;
}

int _IsShowWebActivity(void)
{
	return web_view_showing;
}

/* ---- clipboard, banners, store, app version ---- */

int _CopyText(const char *text)
{
	record("copy text", text);
	return 1;
}

void _StartBanner(void)
{
	record("start banner", NULL);
}

void _StopBanner(void)
{
	record("stop banner", NULL);
}

void _MoveToStore(void)
{
	record("move to store", NULL);
}

/* The installed build's version, the same as the package's versionName on the Java side. */
char *_GetAppVersion(void)
{
	return strdup("1.0.0");
}

/* ---- TapJoy ---- */

void _PrepareTapJoy(int adKind)
{
	char kind[16];
	snprintf(kind, sizeof kind, "%d", adKind);
	record("prepare tapjoy", kind);
}

int _GetAmount(void)
{
	return 0;
}

void _ClearAmount(void)
{
	record("clear tapjoy amount", NULL);
}

/* ---- downloaders: status "state.totalBytes.currentBytes"; state 4 is a failed download, there is no source ---- */

void _StartDownload(void)
{
	record("start download", NULL);
}

char *_GetDownloaderStatus(void)
{
	return strdup("4.0.0");
}

char *_GetAllFileNames(void)
{
	return strdup("");
}

char *_GetContents(const char *fileName)
{
	return strdup("");
}

void _StartDownloadShopItemDataJson(void)
{
	record("start download shop item data json", NULL);
}

char *_GetShopItemDataDownloaderStatus(void)
{
	return strdup("4.0.0");
}

char *_GetShopItemDataJsonContents(void)
{
	return strdup("");
}
