/*
 * Gives the rest of the program one shared object, from GetManager, for reading and changing
 * service records. It also reaches their linked site info, battery models and manufacturers, each
 * through its own table object. SelectAll and Query store their result in a field that Records
 * returns until the next such call. Update and Delete raise RecordChangeEvent after a successful
 * write; Insert does not. ExportToXML writes a given record array to a UTF-8 file and looks up the
 * site info for each record.
 */
using System;
using System.Text;
using System.Xml;
using System.Reflection;

using log4net;

using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.BL
{
    public class ServiceRecordManager
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static ServiceRecordManager _singleton = null;

        public delegate void RecordChangeEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised synchronously on the caller's thread, with empty EventArgs, only after Update or
        /// Delete reports success.
        /// </summary>
        public event RecordChangeEventHandler RecordChangeEvent;

        /// <summary>
        /// Null until SelectAll or Query runs; Insert, Update and Delete do not refresh it.
        /// </summary>
        private ServiceRecord[] _serviceRecords;
        private TableService _tableService;
        private TableSiteInfo _tableSiteInfo;
        private TableModel _tableBatteryModel;
        private TableManufacturer _tableManufacturer;

        /// <summary>
        /// Returns the cached array object itself, not a copy.
        /// </summary>
        public ServiceRecord[] Records 
        {
            get { return _serviceRecords; }
        }

        /// <summary>
        /// Private, so that instances come only from GetManager.
        /// </summary>
        private ServiceRecordManager()
        {
            log.Debug("ServiceRecordManager instantiated");

            _tableService = new TableService();
            _tableSiteInfo = new TableSiteInfo();
            _tableBatteryModel = new TableModel();
            _tableManufacturer = new TableManufacturer();
        }

        ~ServiceRecordManager()
        {
            _tableService = null;
            _tableSiteInfo = null;
            _tableBatteryModel = null;
            _tableManufacturer = null;
        }

        /// <summary>
        /// Get my singleton object
        /// </summary>
        /// <returns></returns>
        public static ServiceRecordManager GetManager()
        {
            // Created on the first call and then reused; the constructor builds the four table
            // objects once.
            if (_singleton == null)
            {
                _singleton = new ServiceRecordManager();
            }

            return _singleton;
        }

        /// <summary>
        /// Insert a record
        /// </summary>
        /// <returns></returns>
        public bool Insert(ServiceRecord record)
        {
            // The timestamp is set on the passed object before the insert, so the caller sees it
            // even when the write fails.
            record.LastModified = DateTime.Now;
            bool ret = _tableService.Insert(record);

            // The note is written in a second call after the row exists; if that call fails, the
            // method returns false but the inserted row stays.
            if (ret)
            {
                // Update note
                ret = _tableService.UpdateNote(record);
            }

            return ret;
        }

        /// <summary>
        /// Update a record
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool Update(ServiceRecord record)
        {
            record.LastModified = DateTime.Now;

            // The row to change is picked by record.ServiceID.
            bool ret = _tableService.Update(record, record.ServiceID);

            if (ret)
            {
                if (this.RecordChangeEvent != null)
                {
                    this.RecordChangeEvent(this, new EventArgs());
                }
            }

            return ret;
        }

        /// <summary>
        /// Remove a record based on its service id
        /// </summary>
        /// <param name="serviceID"></param>
        /// <returns></returns>
        public bool Delete(int serviceID)
        {
            // Linked site info is removed first, before the service row, whatever that later
            // delete returns.
            SiteInfo si = _tableSiteInfo.SelectByServiceID(serviceID);
            if (si != null)
            {
                _tableSiteInfo.DeleteByID(si.ID);
            }

            bool ret = _tableService.DeleteByID(serviceID);
            if (ret)
            {
                if (this.RecordChangeEvent != null)
                {
                    this.RecordChangeEvent(this, new EventArgs());
                }
            }

            return ret;
        }

        /// <summary>
        /// Select all records and return them as an array of ServiceRecord
        /// </summary>
        /// <returns></returns>
        public ServiceRecord[] SelectAll()
        {
            _serviceRecords = _tableService.SelectAll();
            return _serviceRecords;
        }


        /// <summary>
        /// Reads the database on each call and does not touch the cached array.
        /// </summary>
        public ServiceRecord GetServiceRecordByID(int serviceID)
        {
            ServiceRecord record = _tableService.SelectByID(serviceID);
            return record;
        }

        /// <summary>
        /// Query all service records
        /// </summary>
        /// <returns></returns>
        public ServiceRecord[] Query(ServiceQuery query)
        {
            // Replaces the cached array that Records returns.
            _serviceRecords = _tableService.Query(query.Manufacturer, query.BatteryModel, query.TestResult, query.FromDate, query.ToDate, 0);
            return _serviceRecords;
        }

        /// <summary>
        /// Get the site info based on service id
        /// </summary>
        /// <param name="serviceID"></param>
        /// <returns></returns>
        public SiteInfo GetSiteInfo(int serviceID)
        {
            SiteInfo si = _tableSiteInfo.SelectByServiceID(serviceID);
            return si;
        }

        /// <summary>
        /// Get battery model based on model name
        /// </summary>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public BatteryModel GetBatteryModel(string modelName)
        {
            BatteryModel model = _tableBatteryModel.SelectByModelName(modelName);
            return model;
        }

        /// <summary>
        /// Fet manufacturer info from ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Manufacturer GetManufacturer(int id)
        {
            Manufacturer mnf = _tableManufacturer.SelectByID(id);
            return mnf;
        }

        /// <summary>
        /// Output shape:
        /// &lt;TestRecords&gt;&lt;TestRecord&gt;&lt;TestID&gt;5&lt;/TestID&gt;…&lt;EquipmentInfo&gt;…&lt;/EquipmentInfo&gt;&lt;/TestRecord&gt;&lt;/TestRecords&gt;,
        /// with one TestRecord per array item and an optional SiteInfo element inside each. An
        /// existing file of that name is overwritten. Any exception, such as a null array, is
        /// logged and gives false, and whatever was written before the failure stays in the file.
        /// </summary>
        public bool ExportToXML(string filename, ServiceRecord[] records)
        {
            XmlTextWriter writer = null;
            try
            {
                writer = new XmlTextWriter(filename, Encoding.UTF8);
                writer.WriteStartDocument();
                writer.WriteStartElement("TestRecords");

                // A null item in the array throws on its first field and ends the export with
                // false.
                foreach (ServiceRecord sr in records)
                {
                    writer.WriteStartElement("TestRecord");
                    this.WriteXMLNode(writer, "TestID", sr.ServiceID.ToString());
                    // Times use DateTime.ToString with the current culture, so the text format
                    // depends on the machine's settings.
                    this.WriteXMLNode(writer, "StartTime", sr.StartTime.ToString());
                    this.WriteXMLNode(writer, "EndTime", sr.EndTime.ToString());
                    this.WriteXMLNode(writer, "TestType", sr.TestType);
                    this.WriteXMLNode(writer, "TestResult", sr.TestResult);
                    this.WriteXMLNode(writer, "Fault", sr.FaultCode);
                    this.WriteXMLNode(writer, "Capacity", sr.Capacity.ToString());

                    this.WriteXMLNode(writer, "VoltageRating", sr.VoltageRating.ToString());
                    this.WriteXMLNode(writer, "CapacityRating", sr.CapacityRating.ToString());
                    
                    // One database lookup per record; records without site info get no SiteInfo
                    // element at all.
                    SiteInfo si = GetSiteInfo(sr.ServiceID);
                    if (si != null)
                    {
                        writer.WriteStartElement("SiteInfo");
                        this.WriteXMLNode(writer, "SiteName", si.SiteName);
                        this.WriteXMLNode(writer, "CompanyName", si.CompanyName);
                        this.WriteXMLNode(writer, "Street", si.Street);
                        this.WriteXMLNode(writer, "City", si.City);
                        // Province is written under the State tag and PostalCode under Zip.
                        this.WriteXMLNode(writer, "State", si.Province);
                        this.WriteXMLNode(writer, "Country", si.Country);
                        this.WriteXMLNode(writer, "Zip", si.PostalCode);
                        this.WriteXMLNode(writer, "Phone", si.Phone);
                        this.WriteXMLNode(writer, "Email", si.Email);
                        this.WriteXMLNode(writer, "Website", si.Website);
                        writer.WriteEndElement(); //SiteInfo
                    }

                    // Written for every record, unlike SiteInfo.
                    writer.WriteStartElement("EquipmentInfo");
                    this.WriteXMLNode(writer, "EquipmentID", sr.EquipmentID);
                    this.WriteXMLNode(writer, "EquipmentModel", sr.EquipmentModel);
                    this.WriteXMLNode(writer, "EquipmentSerialNo", sr.EquipmentSerialNo);
                    this.WriteXMLNode(writer, "EquipmentFirmware", sr.EquipmentFirmware);
                    writer.WriteEndElement(); //EquipmentInfo
                    writer.WriteEndElement(); //TestRecord
                }

                writer.WriteEndElement(); //TestRecords
                writer.WriteEndDocument();
                // Closing flushes the buffered output to the file; true is returned only after
                // that has succeeded.
                writer.Close();
                return true;
            }
            catch (Exception ex)
            {
                log.Error("Failed to export service records to XML file " + filename, ex);
                // The file is closed after a failed write too; a second failure while closing
                // leaves the result false.
                if (writer != null)
                {
                    try { writer.Close(); } catch (Exception) { }
                }
                return false;
            }
        }

        /// <summary>
        /// Each field is written as its own element; WriteString escapes characters such as &lt;
        /// and &amp; in the data.
        /// </summary>
        private void WriteXMLNode(XmlTextWriter writer, string name, string data)
        {
            writer.WriteStartElement(name);
            writer.WriteString(data);
            writer.WriteEndElement();
        }

        private void WriteXMLComment(XmlTextWriter writer, string comment)
        {
            writer.WriteComment(comment);
        }
    }

}
