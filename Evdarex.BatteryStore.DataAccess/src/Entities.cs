using System;

namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// One battery test (table Service).
    /// </summary>
    public class ServiceRecord
    {
        public int ServiceID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int StartedOn { get; set; }
        public string Manufacturer { get; set; }
        public string BatteryModel { get; set; }
        public string CCode { get; set; }
        public string TestType { get; set; }
        /// <summary>
        /// A new test has neither a result nor a fault yet: "N/A", which the Test screen takes for none.
        /// </summary>
        public string TestResult { get; set; } = "N/A";
        public string FaultCode { get; set; } = "N/A";
        public int Capacity { get; set; }
        public double CapacityRating { get; set; }
        /// <summary>
        /// In mV.
        /// </summary>
        public double VoltageRating { get; set; }
        public string UserID { get; set; }
        public string Note { get; set; }
        public bool AutoPrint { get; set; }
        public int QSMSModel { get; set; }
        public string QSMSModelInfo { get; set; }
        public string EquipmentID { get; set; }
        public string EquipmentName { get; set; }
        public string EquipmentModel { get; set; }
        public string EquipmentSerialNo { get; set; }
        public string EquipmentFirmware { get; set; }
        public DateTime LastModified { get; set; }
    }

    /// <summary>
    /// A site profile (ServiceID 0), or the copy of one kept with a test (ServiceID of the test).
    /// </summary>
    public class SiteInfo
    {
        public int ID { get; set; }
        public int ServiceID { get; set; }
        public bool Default { get; set; }
        public string SiteName { get; set; }
        public string CompanyName { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public string CustomerMessage { get; set; }
        public string CustomerTagline { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// Image file bytes, or null.
        /// </summary>
        public byte[] Logo { get; set; }
    }

    public class BatteryModel
    {
        public int ID { get; set; }
        public string ModelName { get; set; }
        public int ManufacturerID { get; set; }
        /// <summary>
        /// Not a column: the model queries fill it from the manufacturer.
        /// </summary>
        public string ManufacturerName { get; set; }
        public string CCode { get; set; }
        public string CCodeDefault { get; set; }
        /// <summary>
        /// In mAh.
        /// </summary>
        public int Rating { get; set; }
        public double Voltage { get; set; }
        public string Chemistry { get; set; }
        public string Description { get; set; }
        public string Alias { get; set; }
        public string C7Adapter { get; set; }
        public bool Favorite { get; set; }
        public string QSMSModelString { get; set; }
        /// <summary>
        /// 0 for a C-code model, 1 for a QS3 model.
        /// </summary>
        public int QSMSModelFlag { get; set; }
        public DateTime LastModified { get; set; }
    }

    public class Manufacturer
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// What the connected analyzer says about itself; kept in memory only.
    /// </summary>
    public class EquipmentInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string ModelName { get; set; } = "C5100";
        public string SerialNo { get; set; }
        public string Firmware { get; set; }
        public string BootBlock { get; set; }
    }

    /// <summary>
    /// One row of the service report template.
    /// </summary>
    public class ReportField
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
    }

    public enum TestResults
    {
        GoodBattery,
        FairBattery,
        LowBattery,
        LowBatterysoC,
        PoorBattery,
        Cancel,
        NotAvailable
    }
}
