using System;
using System.IO;
using DalriDor;
using DalriDor.Results;
using DalriDor.Types;

namespace Examples
{
    /// <summary>
    /// engine [--host HOST] CHECK.tif...: the host's part for DalriDor.Orbocar, as the deposit desk's
    /// check scanner does it: open an engine session, configure amount recognition with image quality
    /// analysis of the whole document, send each check image in pipe mode, then collect and print
    /// every result (amount, confidence, IQA detectors that failed).
    /// </summary>
    static class EngineExample
    {
        public static int Run(string[] args)
        {
            string host = "localhost";
            int first = 0;
            if (args.Length > 1 && args[0] == "--host")
            {
                host = args[1];
                first = 2;
            }
            if (args.Length <= first)
            {
                Console.Error.WriteLine("usage: engine [--host HOST] CHECK.tif...");
                return 2;
            }

            Orbocar engine = new Orbocar();
            int rc = engine.orbocar_open(host, "6000", "example", "", "7.2");
            if (rc != 0)
            {
                string text;
                Orbocar.orbocar_perror(rc, out text, 256);
                Console.Error.WriteLine("open failed: " + rc + " " + text);
                return 1;
            }
            s_aiqadoc_cnfg profile = new s_aiqadoc_cnfg();
            s_aiqa_filter filter = new s_aiqa_filter { filter_mask = 0x1, iqa_threshold = 50 };
            engine.SetAiqadocByParameters(profile, filter, e_IQAMode.E_IQAM_DETAILED, e_IQADetectionMode.E_IQADM_AUTO,
                e_IQAPerformanceMode.E_IQAP_SPEED, e_IQAField.E_IQAF_AMOUNT | e_IQAField.E_IQAF_QUALITY, e_IQAField.E_IQAF_NONE, 0x50);
            engine.SetAiqadocConfiguration(profile, 1);
            engine.SetRunMode(RunMode.PIPE_MODE_IQA);

            int sent = 0;
            for (int i = first; i < args.Length; i++)
            {
                byte[] image = File.ReadAllBytes(args[i]);
                try
                {
                    engine.orbocar_aiqa_send_with_micr(engine.GetFd(), Path.GetFileName(args[i]), image, image.Length, "", "example", "", 0,
                        "", "", AppType.APP_TYPE_CHECK, null, 0, null, null, profile);
                    sent++;
                }
                catch (EltalinCarException e)
                {
                    Console.WriteLine(Path.GetFileName(args[i]) + ": not sent: " + e.Message);
                }
            }

            int failures = 0;
            for (int received = 0; received < sent; received++)
            {
                s_advres[] fields;
                string[] names;
                int count;
                s_aiqares_doc quality = new s_aiqares_doc();
                rc = engine.orbocar_aiqa_adv_multi_recv(engine.GetFd(), out fields, out names, 0, out count, 0, quality, 0);
                if (rc != 0 || count == 0)
                {
                    Console.WriteLine("receive failed: " + rc);
                    failures++;
                    continue;
                }
                Console.WriteLine("{0}: {1}=\"{2}\" confidence {3}, IQA score {4}", fields[0].docname, names[0], fields[0].rexp, fields[0].score, quality.score);
                for (int f = 0; f < quality.num_active_fields; f++)
                {
                    s_aiqa_field_res field = quality.fields_buf[f];
                    for (int d = 0; d < field.num_active_detectors; d++)
                    {
                        s_aiqa_detector_res detector = field.detectors_buf[d];
                        if ((detector.status & (uint)e_IQADetectionStatus.eEngineSuspect) != 0)
                            Console.WriteLine("  IQA failed: field {0}, detector {1}, score {2}", field.field_type, (e_IQADetectorType)detector.detector_type, detector.score);
                    }
                }
            }
            engine.orbocar_close(engine.GetFd());
            return failures == 0 ? 0 : 1;
        }
    }
}
