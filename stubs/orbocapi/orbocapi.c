/*
 * Stand-in for the recognition engine client library orbocapi (orbocapi.dll), built as
 * liborbocapi.so by .ci/run and found by Mono through the dllmap in 026_DalriDor/DalriDor.dll.config.
 * The real library sends check images to a CAR/LAR + image quality (IQA) engine server and hands
 * back its XML replies; this one is that engine, in process, with only the entry points DalriDor
 * reaches on its live path.
 *
 * What it does with a document (orbocar_aiqa_send_with_micr): it decodes the TIFF image it is sent
 * (libtiff) and, for every field of the IQA configuration sent with it, measures the field's window
 * of a standard check layout: the share of dark pixels (missing field, too dark, too bright), the
 * document size (dimension detectors) and the compressed size (file size detectors). Detectors it
 * cannot measure come back "not inspected". The courtesy amount is read from the text the image
 * carries in its ImageDescription tag (digits and one decimal point, for example "125.00"); an
 * image without one gives an empty amount with score 0. The legal amount reading is the same value,
 * and a recognised MICR field returns the MICR line sent with the image. Results queue per
 * connection and are handed out, oldest first, by orbocar_xml_multi_recv in the XML the C# side
 * parses (Orbocar.PopulateAdv / ParseIQUAResults).
 */
#include <ctype.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <tiffio.h>
#include "orbocapi.h"

/* field bits (e_IQAField), detector masks (IQA_*_DETECTOR), flag values (e_IQA* enums) */
enum { F_CAR = 0x1, F_LAR = 0x2, F_AMOUNT = 0x4, F_MICR = 0x8, F_PAYEE = 0x10, F_PAYER = 0x20, F_SIGNATURE = 0x40,
	F_DOCUMENT = 0x80, F_DATE = 0x100, F_ENDORSEMENT = 0x200 };
enum { D_MISSING = 0x1, D_TOO_DARK = 0x2, D_TOO_BRIGHT = 0x4, D_MIN_SIZE = 0x10, D_MAX_SIZE = 0x20,
	D_MIN_COMPRESSED = 0x10000, D_MAX_COMPRESSED = 0x20000 };
enum { FILTER_IQ_SCORE = 0x1, FILTER_METRIC = 0x2, FILTER_AMOUNT = 0x4 };
enum { ST_NOT_INSPECTED = 0x1, ST_INSPECTED = 0x2, ST_CLEARED = 0x4, ST_SUSPECT = 0x8 };
enum { DOC_NOT_INSPECTED = 0x4, DOC_INSPECTED = 0x8, DOC_CLEAR = 0x10, DOC_SUSPECT = 0x20 };
enum { COUR_CORRECT = 0x1, COUR_FAIL = 0x400 };
#define RUNMODE_RESET 0
#define RUNMODE_MULTI 0x10
#define DEFAULT_HIGH_WATERMARK 24
#define DEFAULT_LOW_WATERMARK 16

/* A field: its bit, its wintype name and number (e_wintype), its window as fractions of the check. */
typedef struct { int bit; const char *wintype; int wt; double box[4]; } field_layout;
static const field_layout layouts[] = {
	{ F_CAR, "CAR", 0, { 0.72, 0.30, 0.97, 0.55 } },
	{ F_LAR, "LEGSUM", 1, { 0.03, 0.40, 0.75, 0.60 } },
	{ F_AMOUNT, "AMOUNT", 5, { 0.03, 0.30, 0.97, 0.60 } },
	{ F_MICR, "MICR", 4, { 0.00, 0.83, 1.00, 1.00 } },
	{ F_PAYEE, "PAYEE", 11, { 0.03, 0.30, 0.70, 0.45 } },
	{ F_PAYER, "PAYER", 9, { 0.03, 0.03, 0.45, 0.25 } },
	{ F_SIGNATURE, "SIGNATURE", 12, { 0.55, 0.60, 0.97, 0.82 } },
	{ F_DOCUMENT, "FULL", 18, { 0.00, 0.00, 1.00, 1.00 } },
	{ F_DATE, "DATE", 2, { 0.60, 0.12, 0.90, 0.30 } },
	{ F_ENDORSEMENT, "ENDORSEMENT", 19, { 0.00, 0.00, 1.00, 1.00 } },
};

typedef struct result { char docname[64]; char *xml; struct result *next; } result;

struct orbocar_session {
	int open;
	int run_mode;
	s_aiqadoc_cnfg configuration;
	result *head, *tail;
	int pending;
};

typedef struct {
	uint32_t width, height;
	float dpi;
	uint32_t *rgba;
	int imglen;
	char amount[32];
} image;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* ---- reading the TIFF from memory ---- */
typedef struct { const unsigned char *data; toff_t size, pos; } membuf;

static tsize_t mem_read(thandle_t h, tdata_t buf, tsize_t n)
{
	membuf *m = (membuf *)h;
	if (m->pos >= m->size) return 0;
	if ((toff_t)n > m->size - m->pos) n = (tsize_t)(m->size - m->pos);
	memcpy(buf, m->data + m->pos, n);
	m->pos += n;
	return n;
}
static tsize_t mem_write(thandle_t h, tdata_t buf, tsize_t n) { return 0; }
static toff_t mem_seek(thandle_t h, toff_t off, int whence)
{
	membuf *m = (membuf *)h;
	m->pos = whence == SEEK_SET ? off : whence == SEEK_CUR ? m->pos + off : m->size + off;
	return m->pos;
}
static int mem_close(thandle_t h) { return 0; }
static toff_t mem_size(thandle_t h) { return ((membuf *)h)->size; }
static int mem_map(thandle_t h, tdata_t *base, toff_t *size) { return 0; }
static void mem_unmap(thandle_t h, tdata_t base, toff_t size) { }

static int load_image(const unsigned char *data, int len, image *im)
{
	membuf m = { data, (toff_t)len, 0 };
	float xres = 0;
	uint16_t unit = RESUNIT_INCH;
	char *description = NULL;
	int ok;
	TIFF *tif;

	memset(im, 0, sizeof *im);
	im->imglen = len;
	TIFFSetErrorHandler(NULL);
	TIFFSetWarningHandler(NULL);
	tif = TIFFClientOpen("document", "rm", (thandle_t)&m, mem_read, mem_write, mem_seek, mem_close, mem_size, mem_map, mem_unmap);
	if (!tif) return 0;
	TIFFGetField(tif, TIFFTAG_IMAGEWIDTH, &im->width);
	TIFFGetField(tif, TIFFTAG_IMAGELENGTH, &im->height);
	TIFFGetField(tif, TIFFTAG_RESOLUTIONUNIT, &unit);
	im->dpi = TIFFGetField(tif, TIFFTAG_XRESOLUTION, &xres) && xres > 0 ? (unit == RESUNIT_CENTIMETER ? xres * 2.54f : xres) : 200;
	if (TIFFGetField(tif, TIFFTAG_IMAGEDESCRIPTION, &description) && description) {
		int n = 0, point = 0;
		for (const char *c = description; *c && n < (int)sizeof im->amount - 1; c++) {
			if (isdigit((unsigned char)*c)) im->amount[n++] = *c;
			else if (*c == '.' && n > 0 && !point) { im->amount[n++] = '.'; point = 1; }
			else if (n > 0 && *c != ',') break;
		}
	}
	ok = im->width > 0 && im->height > 0 && (im->rgba = malloc((size_t)im->width * im->height * 4)) != NULL &&
		TIFFReadRGBAImageOriented(tif, im->width, im->height, im->rgba, ORIENTATION_TOPLEFT, 0);
	TIFFClose(tif);
	if (!ok) { free(im->rgba); im->rgba = NULL; }
	return ok;
}

static void window(const image *im, const double box[4], int win[4])
{
	win[0] = (int)(box[0] * im->width); win[1] = (int)(box[1] * im->height);
	win[2] = (int)(box[2] * im->width); win[3] = (int)(box[3] * im->height);
}

/* dark pixels per thousand inside the window */
static int ink_permille(const image *im, const int win[4])
{
	long dark = 0, all = 0;
	for (int y = win[1]; y < win[3]; y++)
		for (int x = win[0]; x < win[2]; x++) {
			uint32_t p = im->rgba[(size_t)y * im->width + x];
			int luminance = (299 * TIFFGetR(p) + 587 * TIFFGetG(p) + 114 * TIFFGetB(p)) / 1000;
			dark += luminance < 128;
			all++;
		}
	return all ? (int)(dark * 1000 / all) : 0;
}

/* ---- one detector: metric, its default limit, the side that fails ---- */
typedef struct { int score; unsigned int status; int metric; } detector_result;

static detector_result run_detector(const s_aiqa_detector_cnfg *d, const image *im, const int win[4])
{
	detector_result r = { 0, ST_NOT_INSPECTED, 0 };
	int limit, fails_below = 0, graded = 0, fail;
	double amount = im->amount[0] ? atof(im->amount) : -1;

	switch (d->detector_type) {
	case D_MISSING: r.metric = ink_permille(im, win); limit = 5; fails_below = graded = 1; break;
	case D_TOO_DARK: r.metric = ink_permille(im, win); limit = 250; graded = 1; break;
	case D_TOO_BRIGHT: r.metric = ink_permille(im, win); limit = 5; fails_below = graded = 1; break;
	case D_MIN_SIZE: r.metric = (int)(100 * im->width / im->dpi); limit = 500; fails_below = 1; break;
	case D_MAX_SIZE: r.metric = (int)(100 * im->width / im->dpi); limit = 925; break;
	case D_MIN_COMPRESSED: r.metric = im->imglen; limit = 500; fails_below = 1; break;
	case D_MAX_COMPRESSED: r.metric = im->imglen; limit = 200000; break;
	default: return r;
	}
	r.status = ST_INSPECTED;
	if ((d->filter.filter_mask & FILTER_AMOUNT) && amount >= 0 && amount < d->filter.min_amount_threshold) {
		r.status |= ST_CLEARED;
		return r;
	}
	if ((d->filter.filter_mask & FILTER_METRIC) && d->filter.metric_threshold_num > 0) limit = d->filter.metric_thresholds[0];
	if (limit <= 0) limit = 1;
	fail = fails_below ? r.metric < limit : r.metric > limit;
	/* the score is 100 past the limit; for the ink measures it runs towards 100 as the metric nears the limit */
	r.score = fail ? 100 : !graded ? 0 : fails_below ? (r.metric > 0 ? 100 * limit / r.metric : 100) : 100 * r.metric / limit;
	if (r.score > 100) r.score = 100;
	if ((d->filter.filter_mask & FILTER_IQ_SCORE) && d->filter.iqa_threshold > 0 && r.score >= d->filter.iqa_threshold) fail = 1;
	r.status |= fail ? ST_SUSPECT : ST_CLEARED;
	return r;
}

/* ---- building the reply ---- */
typedef struct { char *text; size_t length, size; } buffer;

static void put(buffer *b, const char *format, ...)
{
	va_list args;
	for (;;) {
		size_t room = b->size - b->length;
		int n;
		va_start(args, format);
		n = vsnprintf(b->text + b->length, room, format, args);
		va_end(args);
		if (n >= 0 && (size_t)n < room) { b->length += n; return; }
		b->size = b->size * 2 + (n > 0 ? n : 0);
		b->text = realloc(b->text, b->size);
	}
}

/* text as an XML attribute value */
static void put_attr(buffer *b, const char *text)
{
	for (; *text; text++) {
		if (*text == '<') put(b, "&lt;");
		else if (*text == '>') put(b, "&gt;");
		else if (*text == '&') put(b, "&amp;");
		else if (*text == '"') put(b, "&quot;");
		else if ((unsigned char)*text >= 32) put(b, "%c", *text);
	}
}

static const field_layout *layout_of(int bit)
{
	for (size_t i = 0; i < sizeof layouts / sizeof layouts[0]; i++)
		if (layouts[i].bit == bit) return &layouts[i];
	return NULL;
}

static char *analyse(const char *docname, const image *im, const char *micr, const s_aiqadoc_cnfg *cnfg, long ms)
{
	buffer b = { malloc(4096), 0, 4096 };
	int reco[MAX_IQA_FIELDS_NUMBER], fields_with_detectors = 0, nreco = 0, total_score = 0, suspect = 0;
	unsigned int field_flags[MAX_IQA_FIELDS_NUMBER];
	int field_score[MAX_IQA_FIELDS_NUMBER];
	detector_result results[MAX_IQA_FIELDS_NUMBER][MAX_DETECTORS_NUMBER];
	int order[MAX_IQA_FIELDS_NUMBER], count = 0, car[4], score;
	int inspect = cnfg->iqa_mode != 0;

	/* an amount read where the amount box holds no ink is a doubtful reading */
	window(im, layout_of(F_CAR)->box, car);
	score = !im->amount[0] ? 0 : ink_permille(im, car) >= 5 ? 90 : 50;

	for (int i = 0; i < MAX_IQA_FIELDS_NUMBER; i++) {
		const s_aiqa_field_cnfg *f = &cnfg->fields_buf[i];
		const field_layout *l = layout_of(f->field_type);
		int win[4];
		if (!l || !(cnfg->iqa_field_mask & f->field_type)) continue;
		reco[i] = (f->field_type & (F_CAR | F_LAR | F_MICR)) && !(cnfg->iqa_reco_disabled_mask & f->field_type);
		window(im, l->box, win);
		field_flags[i] = inspect ? 0x2 : 0x1;
		field_score[i] = 0;
		for (int d = 0; inspect && d < f->num_active_detectors && d < MAX_DETECTORS_NUMBER; d++) {
			results[i][d] = run_detector(&f->detectors_buf[d], im, win);
			if (results[i][d].status & ST_SUSPECT) { field_flags[i] |= 0x8; suspect = 1; }
			if (results[i][d].score > field_score[i]) field_score[i] = results[i][d].score;
		}
		if (inspect && !(field_flags[i] & 0x8)) field_flags[i] |= 0x4;
		if (field_score[i] > total_score) total_score = field_score[i];
		if (inspect && f->num_active_detectors > 0) fields_with_detectors++;
		nreco += reco[i];
		order[count++] = i;
	}
	put(&b, "<OrbocarResult><Image rc=\"0\" name=\"");
	put_attr(&b, docname);
	put(&b, "\" dpi=\"%d\" format=\"2\" doctype=\"0\" IQA_total_score=\"%d\"/>", (int)im->dpi, total_score);
	put(&b, "<Configuration reco_fields_number=\"%d\" IQA_fields_number=\"%d\" IQA_cnfg_flags=\"%d\" IQA_field_mask=\"%d\" "
		"IQA_mode=\"%d\" IQA_reco_disabled_mode=\"%d\" IQA_result_flags=\"%u\"/>", nreco, fields_with_detectors, cnfg->flags,
		cnfg->iqa_field_mask, cnfg->iqa_mode, cnfg->iqa_reco_disabled_mask,
		inspect ? DOC_INSPECTED | (suspect ? DOC_SUSPECT : DOC_CLEAR) : DOC_NOT_INSPECTED);
	/* recognised fields first: PopulateAdv reads the first reco_fields_number fields */
	for (int pass = 1; pass >= 0; pass--)
		for (int k = 0; k < count; k++) {
			int i = order[k], win[4];
			const s_aiqa_field_cnfg *f = &cnfg->fields_buf[i];
			const field_layout *l = layout_of(f->field_type);
			int active = inspect ? f->num_active_detectors : 0;
			if (reco[i] != pass) continue;
			window(im, l->box, win);
			put(&b, "<Field wintype=\"%s\" wt=\"%d\"><IQA_Results IQNAD=\"%d\" IQA_score=\"%d\" field_type=\"%x\" "
				"IQACoord=\"Top=%d,Bot=%d,lft=%d,Rht=%d\" IQKD=\"k0=0,\" IQFFlags=\"%u\" perf_mode=\"%d\"><Detectors>",
				l->wintype, l->wt, active, field_score[i], f->field_type, win[1], win[3], win[0], win[2], field_flags[i], f->perf_mode);
			for (int d = 0; d < active; d++)
				put(&b, "<Detector Type=\"%d\" Score=\"%d\" Status=\"%u\" DetF=\"0\" MRN=\"1\" IQMD=\"1,%d\" MIR=\"%d\" Dcnfg=\"\"/>",
					f->detectors_buf[d].detector_type, results[i][d].score, results[i][d].status, results[i][d].metric,
					results[i][d].metric);
			put(&b, "</Detectors></IQA_Results>");
			if (reco[i]) {
				const char *text = f->field_type == F_MICR ? (micr ? micr : "") : im->amount;
				int field_score = f->field_type == F_MICR ? (text[0] ? 90 : 0) : score;
				buffer cdt = { malloc(256), 0, 256 }, cmap = { malloc(256), 0, 256 };
				cdt.text[0] = cmap.text[0] = 0;
				for (int c = 0; text[c] && c < 64; c++) {
					int w = (win[2] - win[0]) / (int)(strlen(text) + 1);
					put(&cdt, "<%c,%d,%d,%d,%d,%d,0>", text[c], field_score, win[0] + c * w, win[1], win[0] + (c + 1) * w, win[3]);
					put(&cmap, "%s%d", c ? "," : "", c + 1);
				}
				put(&b, "<Reco_Results fname=\"%s\" Car_score=\"%d\" rexp=\"", f->field_type == F_CAR ? "car" :
					f->field_type == F_LAR ? "lar" : "micr", field_score);
				put_attr(&b, text);
				put(&b, "\" grade=\"%d\" ptime=\"%ld\" sCoordinates=\"Top=%d,Bot=%d,lft=%d,Rht=%d\" Cdt=\"", text[0] ? COUR_CORRECT : COUR_FAIL,
					ms, win[1], win[3], win[0], win[2]);
				put_attr(&b, cdt.text);
				put(&b, "\" Cmap=\"%s\"", cmap.text);
				if (f->field_type == F_CAR) {
					int lar[4];
					window(im, layout_of(F_LAR)->box, lar);
					put(&b, " reserved=\"LARrs=%s LARcf=%d LARco=&lt;%d,%d,%d,%d&gt;\"", im->amount[0] ? im->amount : "Long", score,
						lar[0], lar[1], lar[2], lar[3]);
				}
				put(&b, "/>");
				free(cdt.text);
				free(cmap.text);
			}
			put(&b, "</Field>");
		}
	put(&b, "</OrbocarResult>");
	return b.text;
}

/* ---- entry points ---- */
static int valid(orbocar_fd fd) { return fd && fd->open; }

int orbocar_open(orbocar_fd *fd, const char *server, const char *port, const char *user, const char *pass, const char *version)
{
	char *end;
	*fd = NULL;
	if (!server || !*server || !port || strtol(port, &end, 10) <= 0 || *end) return ORBOCAR_EINVAL;
	*fd = calloc(1, sizeof **fd);
	(*fd)->open = 1;
	return ORBOCAR_OK;
}

int orbocar_close(orbocar_fd fd)
{
	pthread_mutex_lock(&lock);
	if (!valid(fd)) { pthread_mutex_unlock(&lock); return ORBOCAR_EBADFD; }
	/* the descriptor itself stays allocated: another thread may still hold it, and now gets EBADFD */
	fd->open = 0;
	while (fd->head) { result *r = fd->head; fd->head = r->next; free(r->xml); free(r); }
	fd->tail = NULL;
	fd->pending = 0;
	pthread_mutex_unlock(&lock);
	return ORBOCAR_OK;
}

int orbocar_set_run_mode(orbocar_fd fd, int mode)
{
	if (!valid(fd)) return ORBOCAR_EBADFD;
	if (mode != RUNMODE_RESET && mode != RUNMODE_MULTI) return ORBOCAR_EINVAL;
	fd->run_mode = mode;
	return ORBOCAR_OK;
}

/* Builds a configuration: one field per bit of iqa_fields_mask, each with the detectors the engine runs
 * on such a field, all with the given mode and filter. */
int orbocar_set_aiqadoc_by_parameters(orbocar_fd fd, s_aiqadoc_cnfg *aiqadoc, const s_aiqa_filter *filter, int iqa_mode,
	int detect_mode, int perf_mode, int iqa_fields_mask, int iqa_reco_disabled_mask, unsigned int flags)
{
	static const int document_detectors[] = { D_TOO_DARK, D_TOO_BRIGHT, D_MIN_SIZE, D_MAX_SIZE, D_MIN_COMPRESSED, D_MAX_COMPRESSED };
	int n = 0;
	if (!valid(fd)) return ORBOCAR_EBADFD;
	if (!aiqadoc || !filter) return ORBOCAR_EINVAL;
	memset(aiqadoc, 0, sizeof *aiqadoc);
	aiqadoc->iqa_mode = iqa_mode;
	aiqadoc->iqa_field_mask = iqa_fields_mask;
	aiqadoc->iqa_reco_disabled_mask = iqa_reco_disabled_mask;
	aiqadoc->flags = (int)flags;
	for (int bit = 1; bit <= F_ENDORSEMENT && n < MAX_IQA_FIELDS_NUMBER; bit <<= 1) {
		s_aiqa_field_cnfg *f = &aiqadoc->fields_buf[n];
		if (!(iqa_fields_mask & bit)) continue;
		f->field_type = bit;
		f->perf_mode = perf_mode;
		if (bit == F_DOCUMENT || bit == F_ENDORSEMENT) {
			for (size_t d = 0; d < sizeof document_detectors / sizeof document_detectors[0]; d++)
				f->detectors_buf[f->num_active_detectors++].detector_type = document_detectors[d];
		} else {
			f->detectors_buf[f->num_active_detectors++].detector_type = D_MISSING;
		}
		for (int d = 0; d < f->num_active_detectors; d++) {
			f->detectors_buf[d].proc_mode = iqa_mode;
			f->detectors_buf[d].filter = *filter;
		}
		n++;
	}
	return ORBOCAR_OK;
}

/* Keeps the configuration as the connection's own, used for documents sent without one. */
int orbocar_set_aiqa_configuration(orbocar_fd fd, s_aiqadoc_cnfg *aiqadoc, int mode)
{
	if (!valid(fd)) return ORBOCAR_EBADFD;
	if (!aiqadoc) return ORBOCAR_EINVAL;
	fd->configuration = *aiqadoc;
	return ORBOCAR_OK;
}

int orbocar_aiqa_send_with_micr(orbocar_fd fd, const char *docname, const unsigned char *img, int imglen, const char *micr,
	const char *scan_name, const char *ref, int sign, const char *sorter, const char *bank, int app_type, const int *thresh_buf,
	int thresh_bufsize, const char *batch_id, const char *trans_id, const s_aiqadoc_cnfg *aiqadoc)
{
	struct timespec start, end;
	image im;
	result *r;
	int rc = ORBOCAR_OK;

	if (!docname || !*docname || strlen(docname) >= sizeof r->docname || !img || imglen <= 0) return ORBOCAR_EINVAL;
	clock_gettime(CLOCK_MONOTONIC, &start);
	if (!load_image(img, imglen, &im)) return ORBOCAR_EBADIMAGE;
	pthread_mutex_lock(&lock);
	if (!valid(fd)) rc = ORBOCAR_EBADFD;
	else {
		clock_gettime(CLOCK_MONOTONIC, &end);
		r = calloc(1, sizeof *r);
		strcpy(r->docname, docname);
		r->xml = analyse(docname, &im, micr, aiqadoc ? aiqadoc : &fd->configuration,
			(end.tv_sec - start.tv_sec) * 1000 + (end.tv_nsec - start.tv_nsec) / 1000000);
		if (fd->tail) fd->tail->next = r; else fd->head = r;
		fd->tail = r;
		fd->pending++;
	}
	pthread_mutex_unlock(&lock);
	free(im.rgba);
	return rc;
}

int orbocar_get_watermark(orbocar_fd fd, int *watermark)
{
	if (!valid(fd)) return ORBOCAR_EBADFD;
	*watermark = fd->pending;
	return ORBOCAR_OK;
}

int orbocar_get_dpm(orbocar_fd fd, int *dpm, int *high_wm, int *low_wm)
{
	if (!valid(fd)) return ORBOCAR_EBADFD;
	*dpm = fd->pending;
	*high_wm = DEFAULT_HIGH_WATERMARK;
	*low_wm = DEFAULT_LOW_WATERMARK;
	return ORBOCAR_OK;
}

/* Hands out the oldest result. The XML buffer always receives a NUL-terminated document; a call
 * that has no result for the caller writes one whose Image rc says why. */
int orbocar_xml_multi_recv(orbocar_fd fd, int mode, char *xml, int xml_size, char *docname, int docname_size, const char *function_name)
{
	int rc = ORBOCAR_OK;
	result *r = NULL;

	if (!xml || xml_size < 64 || !docname || docname_size < 1) return ORBOCAR_EINVAL;
	docname[0] = 0;
	pthread_mutex_lock(&lock);
	if (!valid(fd)) rc = ORBOCAR_EBADFD;
	else if (!function_name || (strcmp(function_name, "orbocar_aiqa_adv_multi_recv") && strcmp(function_name, "orbocar_adv_multi_recv")
		&& strcmp(function_name, "orbocar_aiqa_multi_recv"))) rc = ORBOCAR_ENOFUNC;
	else if (!fd->head) rc = ORBOCAR_ENORESULT;
	else if ((int)strlen(fd->head->xml) >= xml_size) rc = ORBOCAR_ETOOBIG;
	if (fd && fd->head && (rc == ORBOCAR_OK || rc == ORBOCAR_ETOOBIG)) {
		r = fd->head;
		fd->head = r->next;
		if (!fd->head) fd->tail = NULL;
		fd->pending--;
	}
	pthread_mutex_unlock(&lock);
	if (rc == ORBOCAR_OK) {
		strcpy(xml, r->xml);
		snprintf(docname, docname_size, "%s", r->docname);
	} else {
		snprintf(xml, xml_size, "<OrbocarResult><Image rc=\"%d\"/></OrbocarResult>", rc);
		if (r) snprintf(docname, docname_size, "%s", r->docname);
	}
	if (r) { free(r->xml); free(r); }
	return rc;
}

void orbocar_perror(int errcode, char *text, int size)
{
	const char *message;
	switch (errcode) {
	case ORBOCAR_OK: message = "Success"; break;
	case ORBOCAR_EBADFD: message = "Not an open engine connection"; break;
	case ORBOCAR_EINVAL: message = "Invalid argument"; break;
	case ORBOCAR_ETOOBIG: message = "Result larger than the buffer"; break;
	case ORBOCAR_ENORESULT: message = "No result ready, try again"; break;
	case ORBOCAR_EBADIMAGE: message = "Image cannot be decoded"; break;
	case ORBOCAR_ENOFUNC: message = "Result function not served"; break;
	case 251: message = "Service unavailable"; break;
	default: message = "Unknown error"; break;
	}
	if (text && size > 0) snprintf(text, size, "%s", message);
}
