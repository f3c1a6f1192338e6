namespace Evdarex.BatteryStore.BL
{
    using System;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using C1.C1Report;
    using Evdarex.BatteryStore.DataAccess;
    using System.Reflection;

    public class ServiceReportBL
    {
        #region Public Class Methods

        #region ExportFormat
        public enum ExportFormat { Text, PDF, Html, Xml, Excel };
        #endregion

        #endregion

        #region Private Class Variables

        private ServiceRecordManager _manager;

        private C1Report _report;

        /// <summary>
        /// Shared by every instance and loaded once from the database on first use.
        /// SaveReportFieldsToDB reloads it, so all instances see the saved selection.
        /// </summary>
        private static ReportField[] _reportFields;

        private log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		// Set application logo
		private static Bitmap _logo = null;

        // Cellibreability report
        private static bool _cellebriteReport = false;
        #endregion

        #region Constructors, Destructors, Initializer and Finalizer

        /// <summary>
        ///     Construct
        /// </summary>
        public ServiceReportBL()
        {
            _manager = ServiceRecordManager.GetManager();
        }

        /// <summary>
        ///     Deconstruct
        /// </summary>
        ~ServiceReportBL()
        {
            _manager = null;
        }
        #endregion

        #region Public Class Properties


        /// <summary>
        ///     Get and set site report logo
        /// </summary>
        public static Bitmap Logo
        {
            get { return _logo; }
            set { _logo = value; }
        }

		public ReportField[] ReportFields
		{
			get
			{
				// Lazy load, so the first read of this property queries the database.
				if (_reportFields == null) LoadReportFieldsFromDB();
				return _reportFields;
			}
		}

        public static bool CellebriteReport
        {
            get { return _cellebriteReport; }
            set { _cellebriteReport = value; }
        }

        /// <summary>
        ///     Get the last saved report
        /// </summary>
        public C1Report Report
        {
            get { return _report; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        ///     Export Service Report
        ///     Filename with extension
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="filename"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public bool ExportServiceReport(ServiceRecord sr, string filename, ExportFormat format)
        {
            if (sr == null) throw new ArgumentNullException("Service record is null");

            SiteInfo si = _manager.GetSiteInfo(sr.ServiceID);
            BatteryModel bm = _manager.GetBatteryModel(sr.BatteryModel);
            // The manufacturer name is filled in only when the model is found. With a null model
            // the report is still rendered.
            if (bm != null)
            {
                Manufacturer mf = _manager.GetManufacturer(bm.ManufacturerID);
                bm.ManufacturerName = mf.Name;
            }

            C1Report c1Report = RenderServiceReport(sr, si, bm);
            // RenderServiceReport returns null when building the report threw; that error is
            // logged there.
            if (c1Report == null) return false;

            // Export the report based on the export format
            switch (format)
            {
                case ExportFormat.Excel:
                    c1Report.RenderToFile(filename, C1.C1Report.FileFormatEnum.Excel);
                    break;
                case ExportFormat.Html:
                    c1Report.RenderToFile(filename, C1.C1Report.FileFormatEnum.HTML);
                    break;
                case ExportFormat.PDF:
                    c1Report.RenderToFile(filename, C1.C1Report.FileFormatEnum.PDF);
                    break;
                case ExportFormat.Xml:
                    c1Report.RenderToFile(filename, C1.C1Report.FileFormatEnum.OpenXml);
                    break;
                case ExportFormat.Text:
                    c1Report.RenderToFile(filename, C1.C1Report.FileFormatEnum.Text);
                    break;
                // Any value outside the enum writes no file and reports failure.
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        ///     Save as Service Report
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="filename"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public bool SaveAsServiceReport(ServiceRecord sr, string filename, C1.C1Report.FileFormatEnum format)
        {
            if (sr == null) throw new ArgumentNullException("Service record is null");

            SiteInfo si = _manager.GetSiteInfo(sr.ServiceID);
            BatteryModel bm = _manager.GetBatteryModel(sr.BatteryModel);
            if (bm != null)
            {
                Manufacturer mf = _manager.GetManufacturer(bm.ManufacturerID);
                bm.ManufacturerName = mf.Name;
            }

            // Kept in _report so the Report property exposes the report from the last save.
            _report = RenderServiceReport(sr, si, bm);
            if (_report == null) return false;
            _report.RenderToFile(filename, format);

            return true;
        }

        /// <summary>
        ///     Print a service report.
        /// </summary>
        /// <param name="sr">Service record that to be printed.</param>
        /// <param name="silentMode">silent printing if true otherwise show dialog to select print.</param>
        /// <param name="printerName">set the sileng printer.</param>
        /// <returns>true if success false if somewhere failed.</returns>
        public bool PrintServiceReport(ServiceRecord sr, bool silentMode, string printerName)
        {
            if (sr == null) throw new ArgumentNullException("Service record is null");

            SiteInfo si = _manager.GetSiteInfo(sr.ServiceID);
            BatteryModel bm = _manager.GetBatteryModel(sr.BatteryModel);
            if (bm != null)
            {
                Manufacturer mf = _manager.GetManufacturer(bm.ManufacturerID);
                bm.ManufacturerName = mf.Name;
            }

            C1Report c1Report = RenderServiceReport(sr, si, bm);
            if (c1Report == null) return false;

            PrintDocument pd = c1Report.Document;

            // slent printing mode, printing without showing dialog
            if (silentMode)
            {
                pd.PrinterSettings.PrinterName = printerName;
                pd.Print();
            }
            else
            {
                // print with diaglod so that customize printing support snge user print
                using (PrintDialog dlg = new PrintDialog())
                {
                    // The dialog edits the same PrinterSettings object the document prints with,
                    // so the user's choice applies to pd.Print.
                    dlg.PrinterSettings = pd.PrinterSettings;
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        pd.Print();
                    }
                }
            }

            return true;
        }

        public ReportField[] LoadReportFieldsFromDB()
        {
            TableReportTemplate trt = new TableReportTemplate();

            _reportFields = trt.SelectAll();

            return _reportFields;
        }
        public bool SaveReportFieldsToDB(ReportField[] reportFields)
        {
            try
            {
                TableReportTemplate trt = new TableReportTemplate();

                for (int index = 0; index < reportFields.Length; index++)
                {
                    trt.Update(reportFields[index]);
                }

                // Reload so the shared cached field list matches what was just written.
                LoadReportFieldsFromDB();

                return true;
            }
            catch (Exception)
            {
                // Any exception during the updates reports failure. Updates made before it are not
                // undone here.
                return false;
            }
        }
        #endregion

        #region Private Class Methods

		private C1Report RenderServiceReport(ServiceRecord sr, SiteInfo si, BatteryModel bm)
		{
			C1Report c1Report = new C1Report();

			// Clear resets c1report into its initial state
			// We may assume that it is empty rigt now, as a report object created
			// would be empty, but there might be a problem if RenderServiceReport would
			// be called using another report object which might not empty. So, to be 
			// safe, empty the given parameter
			c1Report.Clear();
			

			// The two-step form lets a caller pass its own report object. The overload works on
			// whatever object it is given.
			return RenderServiceReport(c1Report, sr, si, bm);
		}

		private C1Report RenderServiceReport(C1Report c1Report, ServiceRecord sr, SiteInfo si, BatteryModel bm)
		{
			// Render can run before ReportFields is ever read, so the field list is loaded here
			// too.
			if (_reportFields == null) LoadReportFieldsFromDB();
			try
			{
				// Define the Report format and properties
				c1Report.Font.Name = "Tahoma";
				c1Report.Font.Size = 9;
                

				// Report general setting
				c1Report.ReportName = "Service Report";

				// report layout
				C1.C1Report.Layout layout = c1Report.Layout;
				layout.Orientation = C1.C1Report.OrientationEnum.Portrait;
				// C1Report measures in twips (1440 per inch), so 9360 is 6.5 inches of printable
				// width. Every x and width below uses the same unit.
				layout.Width = 9360;

				C1.C1Report.Section s = c1Report.Sections[C1.C1Report.SectionTypeEnum.Header];
				s.Height = 1000;
				s.Visible = true;
				s.BackColor = Color.White;

				// The title text is only a placeholder; it is cleared below.
				C1.C1Report.Field field = s.Fields.Add("FldTitle", "Service Report", 0, 0, 8000, 1000);	// fields are text based
				field.Font.Size = 20;
				field.Font.Bold = true;
				field.ForeColor = Color.FromArgb(0, 0, 100);

				if (_logo != null)
				{
					field.Picture = _logo;
					field.PictureScale = C1.C1Report.PictureScaleEnum.Scale;
				}
				// The header field ends up showing only the logo picture. With no logo set, the
				// header is blank.
				field.Text = string.Empty;

				// footer set up
				s = c1Report.Sections[C1.C1Report.SectionTypeEnum.PageFooter];
				s.Height = 500;
				s.Visible = true;

				// Calculated fields are evaluated as report expressions when rendered, so Now,
				// Page and Pages are filled in by the renderer.
				field = s.Fields.Add("FldFtrLeft", "\"Test Report: Printed on \" & Now", 0, 0, 4000, 300);
				field.Calculated = true;

				// set up page number
				field = s.Fields.Add("FldFtrRight", "\"Page \" & Page & \" of \" & Pages", 4000, 0, 4000, 300);
				field.Calculated = true;
				field.Align = C1.C1Report.FieldAlignEnum.RightTop;
				// Stretches the field to the right margin, for example 9360 - 4000 = 5360 twips,
				// so right alignment lands at the page edge.
				field.Width = c1Report.Layout.Width - field.Left;	// stretch the report

				// Draw a line above the footer
				field = s.Fields.Add("FldLine", "", 0, 0, c1Report.Layout.Width, 20);
				field.LineSlant = C1.C1Report.LineSlantEnum.Forward;
				field.BorderStyle = C1.C1Report.BorderStyleEnum.Solid;
				field.BorderColor = Color.FromArgb(0, 0, 100);

				// Set up the detail section, this is an one page report so
				// there is no need for detail header and footer
				int yPos = 0;
				s = c1Report.Sections[C1.C1Report.SectionTypeEnum.Detail];
				// The detail section renders once, so the whole field list forms a single report
				// body on its own page(s).
				s.ForcePageBreak = C1.C1Report.ForcePageBreakEnum.BeforeAndAfter;
				s.Height = 330;
				s.Visible = true;

				// Print the report items, because 'Cellibreatility' reporting has different fileds
                // than general report, we need to add extra check for it
                for (int i = 0; i < _reportFields.Length; ++i)
                {
                    // check if the report entry is enbled 
                    if (!_reportFields[i].Enabled) continue;

                    //
                    // we have two part of cellibrebility fileds in report
                    //  1) we indivually enable/disable the config fileds to be reported
                    //  2) we provide general options for the layout etc for implementing chages 
                    //     that only affects cellibrebility
                    //
                    if (_cellebriteReport && !IsCellebriteReportingField(_reportFields[i].Name)) continue;

                    // get associated data value with the report 
                    string data = GetFieldDataValue(sr, bm, si, _reportFields[i].Name);

                    // for notes, we can have a large text, for such text, we need to 
                    // format them into sections per page. We need to pin each page 
                    // at the top
                    if (_reportFields[i].Name == "Test Note")
                    {
                        // first divide data into multiple sections
                        string[] lines = data.Split('\n');

                        // The label is printed only on the first row of the note. Later rows get a
                        // single space, so the label column stays empty.
                        string title = _reportFields[i].Name;
                        // NOTE: Suppose the text were not fit into the page, render will handle
                        //       this issue as it will call add page automatically.
                        for (int j = 0; j < lines.Length; ++j)
                        {
                            string line = lines[j];
                            // if the line is gretar than 50
                            while (line.Length > 50)
                            {
                                string str = line.Substring(0, 50);
                                line = line.Remove(0, 50);

                                // add report item
                                AddReportDetailItem(s, title, str, ref yPos);
                                title = " ";
                            }

                            // if text is left then add this piece of text too.
                            if (line.Length > 0)
                            {
                                AddReportDetailItem(s, title, line, ref yPos);
                                title = " ";
                            }
                        }
                    }
                    else
                    {
                        // Every other field takes exactly one row, however long its text is.
                        AddReportDetailItem(s, _reportFields[i].Name, data, ref yPos);
                    }
                }
                return c1Report;
			}
			catch (Exception e)
			{
                log.Error("Unable to render test report", e);
				return null;
			}
		}

		private void AddReportDetailItem(C1.C1Report.Section s, string label, string data, ref int yPos)
		{
			if (s == null) throw new ArgumentNullException("Report session is null");

			// Each call adds two fields, so the count rises by 2 and names stay unique within the
			// section. For example, the first row gets Fld0/Fld0d and the second Fld2/Fld2d.
			string fieldName = "Fld" + s.Fields.Count.ToString();
			// First create the label field and align it to the left side
			C1.C1Report.Field field = s.Fields.Add(fieldName, label, 0, yPos, 3000, 300);
			field.Align = C1.C1Report.FieldAlignEnum.LeftTop;
			field.Calculated = false;

			// next create the data field next to the label
			field = s.Fields.Add(fieldName + "d", data, 3000, yPos, 6000, 300);
			field.Align = C1.C1Report.FieldAlignEnum.LeftTop;
			field.Calculated = false;

			// move to the next line
			yPos += 350;
		}

		/// <summary>
		/// This function must return the value of the given field name
		/// </summary>
		/// <param name="sr"></param>
		/// <param name="bm"></param>
		/// <param name="si"></param>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		public string GetFieldDataValue(ServiceRecord sr, BatteryModel bm, SiteInfo si, string fieldName)
		{
			try
			{
				// Names are matched exactly, with no trimming and case-sensitive. They must equal
				// the names stored in the report template.
				if(fieldName == "Test ID")
				{
					return sr.ServiceID.ToString();
				}
				else if(fieldName == "Start Time")
				{
					return sr.StartTime.ToString();
				}
				else if(fieldName == "End Time")
				{
					return sr.EndTime.ToString();
				}
				else if(fieldName == "Manufacturer")
				{
					return sr.Manufacturer;
				}
				else if(fieldName == "Battery Model")
				{
					return sr.BatteryModel;
				}
				else if(fieldName == "Site ID")
				{
					return si.SiteName;
				}
				else if(fieldName == "Company Name")
				{
					return si.CompanyName;
				}
				else if(fieldName == "Phone")
				{
					return si.Phone;
				}
				else if(fieldName == "Street")
				{
					return si.Street;
				}
				else if(fieldName == "City")
				{
					return si.City;
				}
				else if(fieldName == "State / Province")
				{
					return si.Province;
				}
				else if(fieldName == "Country")
				{
					return si.Country;
				}
				else if(fieldName == "Zip / Postal Code")
				{
					return si.PostalCode;
				}
				else if(fieldName == "Email")
				{
					return si.Email;
				}
				else if(fieldName == "Website")
				{
					return si.Website;
				}
				else if(fieldName == "User ID")
				{
					return sr.UserID;
				}
				else if(fieldName == "Test Type")
				{
				    // A positive QSMSModel marks a QS3 test, and the type is shown with that
				    // prefix.
				    if (sr.QSMSModel > 0)
				    {
                        return "QS3 " + sr.TestType;
				    }
				    return sr.TestType;
				}
				else if(fieldName == "Result")
				{
					return sr.TestResult;
				}
				else if(fieldName == "Voltage Rating")
				{
					return sr.VoltageRating.ToString() + " mV";
				}
				else if(fieldName == "Capacity Rating")
				{
					return sr.CapacityRating.ToString() + " mAh";
				}
				else if(fieldName == "Capacity")
				{
					// Capacity is reported only for completed cycle tests. "N/A" is compared
					// exactly, while cancel is compared case-insensitively.
					if(sr.TestResult == "N/A" || sr.TestResult.ToUpper() == "CANCEL")
					{
						return "N/A";
					}

					if(sr.TestType == TestMethods.Cycle.ToString())
					{
                        return sr.Capacity.ToString() + " %";
					}
					else
					{
						return "N/A";
					}
				}
				else if(fieldName == "Equipment Model")
				{
					return sr.EquipmentModel;
				}
				else if(fieldName == "Equipment ID")
				{
					return sr.EquipmentID;
				}
				else if(fieldName == "Equipment Serial No")
				{
					return sr.EquipmentSerialNo;
				}
				else if(fieldName == "Equipment Firmware")
				{
					return sr.EquipmentFirmware;
				}
				else if(fieldName == "Test Note")
				{
					// Null or empty notes become a single space rather than an empty string.
					if(string.IsNullOrEmpty(sr.Note)) return " ";	// Empty strings are not allowed

					return sr.Note;
				}
				else if(fieldName == "Message")
				{
					return si.CustomerMessage;
				}
				else if(fieldName == "Tagline")
				{
					return si.CustomerTagline;
				}
				else if(fieldName == "Fault Code")
				{
					return sr.FaultCode;
				}
                else if(fieldName == "QSMS Model Number")
                {
                    return sr.QSMSModelInfo;
                }
			}
			catch (Exception)
			{
				return "Error";
			}

			// Field names not listed above also render as "Error".
			return "Error";
		}

        /// <summary>
        /// Defines the reduced field set. Fields named here are left out of that report; every
        /// other non-empty name is included.
        /// </summary>
        public bool IsCellebriteReportingField(string fieldname)
        {
            // An empty or null name is never part of the reduced report.
            if (string.IsNullOrEmpty(fieldname)) return false;
            if (fieldname == "Manufacturer") return false;
            if (fieldname == "Battery Model") return false;
            if (fieldname == "Test Note") return false;

            if (fieldname == "Message") return false;
            if (fieldname == "Tagline") return false;
            if (fieldname == "User ID") return false;

            return true;
        }

		#endregion
    }

	/// <summary>
	/// It will bundle together all the possible queries about a test.
	/// </summary>
    [Serializable]
    public class ServiceQuery
    {
		#region Public Class Variables

		public string Manufacturer = "";
		public string BatteryModel = "";
		public string TestResult = "";
		/// <summary>
		/// When AllDate is true, FromDate and ToDate presumably play no part. Both default to the
		/// construction time.
		/// </summary>
		public bool AllDate = true;
		public DateTime FromDate = DateTime.Now;
		public DateTime ToDate = DateTime.Now;
		#endregion
    }
}
