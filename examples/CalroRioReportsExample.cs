using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using CalroRio.Reports;

namespace Examples
{
    /// <summary>
    /// report OUTDIR ROWS.xml [SECOND.xml] [PORT]: the report web application's part. It selects the rows
    /// (from a rows file, or from the no-database import's DirectOut nested or plain XML), serves the
    /// image URLs over loopback HTTP from the rows file's folder, and writes documentview.pdf (to a file),
    /// documentview2.pdf (from memory, thumbnails) and batchcomparison.pdf (Comparison rows, or the
    /// documents of two DirectOut files side by side).
    /// </summary>
    static class CalroRioReportsExample
    {
        static readonly string[] DocumentColumns = { "Type", "BatchNumber", "SubBatchNumber", "DeviceID", "StartTime", "DocumentCount",
            "CurrencyCode", "Denomination", "Micr#", "SerialNumber", "TicketNumber", "DocData", "ImageFilePath", "ImageFileURL",
            "BackImageFilePath", "BackImageFileURL", "TextFieldA", "TextFieldB", "TextFieldC", "TextFieldD", "TextFieldE", "TextFieldF" };
        static readonly string[] ComparisonColumns = { "BatchNumber1", "BatchNumber2", "SerialNumber1", "SerialNumber2", "ImageURL1", "ImageURL2", "Devience" };

        public static int Run(string[] args)
        {
            List<string> files = args.Skip(1).Where(a => !a.All(char.IsDigit)).ToList();
            if (args.Length < 2 || files.Count == 0)
            {
                Console.Error.WriteLine("usage: Examples.exe report OUTDIR ROWS.xml [SECOND.xml] [PORT]");
                return 2;
            }
            string outDir = Directory.CreateDirectory(args[0]).FullName;
            string port = args.Skip(1).FirstOrDefault(a => a.All(char.IsDigit)) ?? "32080";
            string folder = Path.GetDirectoryName(Path.GetFullPath(files[0]));
            string baseUrl = "http://127.0.0.1:" + port + "/";
            HttpListener server = ServeFolder(folder, baseUrl);
            try
            {
                DataSet rows = LoadRows(files[0], folder, baseUrl);
                DataTable documents = rows.Tables["Document"];
                DataRow labels = rows.Tables.Contains("Labels") ? rows.Tables["Labels"].Rows[0] : null;
                Console.WriteLine(documents.Rows.Count + " document rows from " + files[0]);

                string viewFile = Path.Combine(outDir, "documentview.pdf");
                new DocumentViewReport().GeneratePdf(documents.Rows, labels, ReportType.Batch, viewFile);
                Report(viewFile, File.ReadAllBytes(viewFile));

                var thumbnails = new PdfReportConfig { FrontImages = ImageMode.Thumbnails, BackImages = ImageMode.NoImages };
                byte[] view2 = new DocumentViewReport2(thumbnails).GeneratePdf(documents.Rows, labels, ReportType.Batch);
                Report(Path.Combine(outDir, "documentview2.pdf"), view2);

                DataTable comparison = files.Count > 1
                    ? Compare(documents, LoadRows(files[1], Path.GetDirectoryName(Path.GetFullPath(files[1])), baseUrl).Tables["Document"])
                    : rows.Tables["Comparison"];
                if (comparison != null)
                {
                    Complete(comparison, ComparisonColumns);
                    Report(Path.Combine(outDir, "batchcomparison.pdf"), new BatchComparisonReport().GeneratePdf(comparison.Rows));
                }
                return 0;
            }
            finally
            {
                server.Stop();
            }
        }

        static void Report(string path, byte[] pdf)
        {
            File.WriteAllBytes(path, pdf);
            Console.WriteLine(path + ": " + new iTextSharp.text.pdf.PdfReader(pdf).NumberOfPages + " page(s), " + pdf.Length + " bytes");
        }

        /// <summary>Rows file (Document/Labels/Comparison elements), DirectOut nested XML (root Batch) or plain XML (DataSet with Subbatch).</summary>
        static DataSet LoadRows(string path, string folder, string baseUrl)
        {
            var xml = new XmlDocument();
            xml.Load(path);
            var rows = new DataSet();
            if (xml.DocumentElement.Name == "Batch")
            {
                FromDirectOut(rows, xml.DocumentElement);
            }
            else
            {
                rows.ReadXml(path);
                if (rows.Tables.Contains("Subbatch"))
                {
                    rows = FromPlainOut(rows);
                }
            }
            DataTable documents = rows.Tables["Document"];
            Complete(documents, DocumentColumns);
            foreach (DataRow row in documents.Rows)
            {
                foreach (string side in new[] { "Image", "BackImage" })
                {
                    string file = row[side + "FilePath"].ToString().Replace('\\', '/');
                    if (file != "" && !Path.IsPathRooted(file)) row[side + "FilePath"] = Path.Combine(folder, file);
                    if (row[side + "FileURL"].ToString() == "" && file != "") row[side + "FileURL"] = Path.GetFileName(file);
                    if (row[side + "FileURL"].ToString() != "" && !row[side + "FileURL"].ToString().Contains("://")) row[side + "FileURL"] = baseUrl + row[side + "FileURL"];
                }
            }
            if (rows.Tables.Contains("Comparison"))
            {
                foreach (DataRow row in rows.Tables["Comparison"].Rows)
                {
                    foreach (string column in new[] { "ImageURL1", "ImageURL2" })
                        if (!row[column].ToString().Contains("://")) row[column] = baseUrl + row[column];
                }
            }
            return rows;
        }

        static void Complete(DataTable table, string[] columns)
        {
            foreach (string column in columns)
            {
                if (!table.Columns.Contains(column)) table.Columns.Add(column).DefaultValue = "";
                foreach (DataRow row in table.Rows) if (row[column] is DBNull) row[column] = "";
            }
        }

        /// <summary>Document fields of the DirectOut Note/Check/Ticket elements, as report columns.</summary>
        static readonly Dictionary<string, string[][]> DocumentFields = new Dictionary<string, string[][]>
        {
            { "Note", new[] { new[] { "SerialNumber", "SerialNumber" }, new[] { "Denomination", "Denomination" }, new[] { "CurrencyCode", "Currency" } } },
            { "Check", new[] { new[] { "Micr#", "MicrNumber" }, new[] { "Denomination", "Value" }, new[] { "CurrencyCode", "Currency" } } },
            { "Ticket", new[] { new[] { "TicketNumber", "Barcode" } } },
        };

        static void FromDirectOut(DataSet rows, XmlElement batch)
        {
            Func<XmlElement, string, string> text = (e, name) => e[name] == null ? "" : e[name].InnerText;
            DataTable documents = NewDocumentTable(rows);
            foreach (XmlElement sub in batch.GetElementsByTagName("SubBatch"))
                foreach (XmlElement doc in sub["Documents"].ChildNodes.OfType<XmlElement>())
                    AddDocument(documents, doc.Name, name => text(batch, name), name => text(sub, name), name => text(doc, name));
        }

        static DataSet FromPlainOut(DataSet plain)
        {
            var rows = new DataSet();
            DataTable documents = NewDocumentTable(rows);
            Func<DataRow, string, string> field = (row, name) => row.Table.Columns.Contains(name) ? row[name].ToString() : "";
            Func<string, string> batch = name => plain.Tables["Batch"].Select().Where(p => p["Parameter"].ToString() == name).Select(p => p["Value"].ToString()).FirstOrDefault() ?? "";
            Func<string, string> image = id => plain.Tables["Images"].Select().Where(i => i["ImageID"].ToString() == id).Select(i => i["ImageFilePath"].ToString()).FirstOrDefault() ?? "";
            foreach (DataRow sub in plain.Tables["Subbatch"].Rows)
                foreach (var kind in new[] { "Notes", "Checks", "Tickets" }.Where(plain.Tables.Contains))
                    foreach (DataRow doc in plain.Tables[kind].Rows.Cast<DataRow>().Where(d => d["SubbatchID"].ToString() == sub["SubbatchID"].ToString()))
                        AddDocument(documents, kind.TrimEnd('s'), batch, name => field(sub, name),
                            name => name.EndsWith("ImagePath") ? image(field(doc, name.Replace("ImagePath", "ImageID"))) : field(doc, name));
            return rows;
        }

        static DataTable NewDocumentTable(DataSet rows)
        {
            DataTable documents = rows.Tables.Add("Document");
            foreach (string column in DocumentColumns) documents.Columns.Add(column).DefaultValue = "";
            return documents;
        }

        static void AddDocument(DataTable documents, string kind, Func<string, string> batch, Func<string, string> sub, Func<string, string> doc)
        {
            DataRow row = documents.NewRow();
            row["Type"] = kind;
            row["BatchNumber"] = batch("BatchNumber");
            row["DeviceID"] = batch("DeviceID");
            row["SubBatchNumber"] = sub("SubBatchNumber");
            row["StartTime"] = sub("SubBatchStartTime");
            row["DocumentCount"] = sub("SubBatchDocumentCount");
            for (int label = 0; label < 6; label++) row["TextField" + (char)('A' + label)] = sub("SubBatchLabel" + label);
            foreach (string[] map in DocumentFields[kind]) row[map[0]] = doc(map[1]);
            row["ImageFilePath"] = doc("FrontImagePath");
            row["BackImageFilePath"] = doc("RearImagePath");
            documents.Rows.Add(row);
        }

        /// <summary>The documents of two batches side by side, in order; Devience names what differs.</summary>
        static DataTable Compare(DataTable source, DataTable target)
        {
            var comparison = new DataTable("Comparison");
            foreach (string column in ComparisonColumns) comparison.Columns.Add(column);
            for (int i = 0; i < Math.Max(source.Rows.Count, target.Rows.Count); i++)
            {
                DataRow a = i < source.Rows.Count ? source.Rows[i] : null, b = i < target.Rows.Count ? target.Rows[i] : null;
                string idA = a == null ? "" : Identity(a), idB = b == null ? "" : Identity(b);
                string devience = a == null ? "Missing in source" : b == null ? "Missing in target" : idA != idB ? "Serial number" : "";
                comparison.Rows.Add(a?["BatchNumber"], b?["BatchNumber"], idA, idB, ImageOf(a), ImageOf(b), devience);
            }
            return comparison;
        }

        static string ImageOf(DataRow row)
        {
            return row == null ? "" : File.Exists(row["ImageFilePath"].ToString()) ? row["ImageFilePath"].ToString() : row["ImageFileURL"].ToString();
        }

        static string Identity(DataRow row)
        {
            return new[] { "Micr#", "SerialNumber", "TicketNumber", "DocData" }.Select(c => row[c].ToString()).FirstOrDefault(s => s != "") ?? "";
        }

        /// <summary>Answers GET /name with the file of that name in the folder (the web application's image URLs).</summary>
        static HttpListener ServeFolder(string folder, string baseUrl)
        {
            var server = new HttpListener();
            server.Prefixes.Add(baseUrl);
            server.Start();
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = server.GetContext(); } catch { return; }
                    string file = Path.Combine(folder, Path.GetFileName(Uri.UnescapeDataString(context.Request.Url.AbsolutePath)));
                    context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                    if (File.Exists(file))
                    {
                        byte[] data = File.ReadAllBytes(file);
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    context.Response.Close();
                }
            });
            return server;
        }
    }
}
