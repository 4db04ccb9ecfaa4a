/*
 * Stand-in for the recognition engine client library orbocapi (orbocapi.dll): the structures and
 * entry points DalriDor (026) reaches on its live path. The structures match the sequential layout
 * of the C# classes in 026_DalriDor/src/Results/DalriDorStructs.cs byte for byte (inner_s_* there).
 */
#ifndef ORBOCAPI_H
#define ORBOCAPI_H

#define MAX_IQA_FIELDS_NUMBER 15
#define MAX_DETECTORS_NUMBER 22
#define MAX_METRIC_THRESHOLDS 8

/* return codes (orbocar_perror gives their text) */
#define ORBOCAR_OK 0
#define ORBOCAR_EBADFD 21        /* not an open connection */
#define ORBOCAR_EINVAL 22        /* bad argument */
#define ORBOCAR_ETOOBIG 23       /* result larger than the caller's buffer */
#define ORBOCAR_ENORESULT 35     /* no result ready yet: retry */
#define ORBOCAR_EBADIMAGE 102    /* image cannot be decoded */
#define ORBOCAR_ENOFUNC 103      /* result function not served */

typedef struct {
	int metric_threshold_num;
	int metric_threshold1;
	int doctype_filter_mask;
	int filter_mask;
	unsigned int flags;
	int iqa_threshold;
	int min_amount_threshold;
	short metric_thresholds[MAX_METRIC_THRESHOLDS];
} s_aiqa_filter;

typedef struct {
	int detector_type;
	int proc_mode;
	unsigned int flags;
	s_aiqa_filter filter;
	short parameters[2];
} s_aiqa_detector_cnfg;

typedef struct {
	int field_type;
	int num_active_detectors;
	int perf_mode;
	int high_amount_threshold;
	int flags;
	int micr_exp;
	int reserved;
	s_aiqa_detector_cnfg detectors_buf[MAX_DETECTORS_NUMBER];
} s_aiqa_field_cnfg;

typedef struct {
	int doctype;
	int flags;
	int iqa_field_mask;
	int iqa_reco_disabled_mask;
	int iqa_mode;
	int reserved;
	s_aiqa_field_cnfg fields_buf[MAX_IQA_FIELDS_NUMBER];
} s_aiqadoc_cnfg;

typedef struct orbocar_session *orbocar_fd;

int orbocar_open(orbocar_fd *fd, const char *server, const char *port, const char *user, const char *pass, const char *version);
int orbocar_close(orbocar_fd fd);
int orbocar_set_run_mode(orbocar_fd fd, int mode);
int orbocar_set_aiqadoc_by_parameters(orbocar_fd fd, s_aiqadoc_cnfg *aiqadoc, const s_aiqa_filter *filter, int iqa_mode,
	int detect_mode, int perf_mode, int iqa_fields_mask, int iqa_reco_disabled_mask, unsigned int flags);
int orbocar_set_aiqa_configuration(orbocar_fd fd, s_aiqadoc_cnfg *aiqadoc, int mode);
int orbocar_aiqa_send_with_micr(orbocar_fd fd, const char *docname, const unsigned char *img, int imglen, const char *micr,
	const char *scan_name, const char *ref, int sign, const char *sorter, const char *bank, int app_type, const int *thresh_buf,
	int thresh_bufsize, const char *batch_id, const char *trans_id, const s_aiqadoc_cnfg *aiqadoc);
int orbocar_get_watermark(orbocar_fd fd, int *watermark);
int orbocar_get_dpm(orbocar_fd fd, int *dpm, int *high_wm, int *low_wm);
int orbocar_xml_multi_recv(orbocar_fd fd, int mode, char *xml, int xml_size, char *docname, int docname_size, const char *function_name);
void orbocar_perror(int errcode, char *text, int size);

#endif
