/*
 * Reads and writes battery model rows through a TableModel that is created on first use. It keeps
 * the full model list in a static array that every instance shares. GetModels fills that array on
 * first use, and inserts, deletes and UpdateBatteryModel clear it so the next read reloads from
 * the database. The Save methods stamp LastModified, write through the table, and log any
 * exception and return false instead of throwing. UpdateBatteryModel imports a model from a
 * manufacturer name, a model name and CCodeBL values. It inserts or overwrites by model name and
 * adds the manufacturer when none with that name is found.
 */
using System;
using System.Data;
using System.Reflection;

using log4net;

using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.BL
{
    [Serializable()]
    public class BatteryModelsBL : IDisposable
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Used only by UpdateBatteryModel, to look up a manufacturer by name and to save a new
        /// one.
        /// </summary>
        private ManufacturerBL _manufacturers = new ManufacturerBL();
        /// <summary>
        /// Model names ending in this suffix are treated as QS models; UpdateBatteryModel swaps it
        /// for "-QSMS" to find the base model to remove.
        /// </summary>
        public static string ModelNameQsmsSuffix = "-QS3";

        private TableModel _table = null;
        /// <summary>
        /// Creates the TableModel on first access, so the object still works after Dispose has
        /// cleared it.
        /// </summary>
        private TableModel Table 
        {
            get 
            {
                if (_table == null)
                {
                    _table = new TableModel();
                }
                return _table; 
            }
        }

        public BatteryModel GetBatteryModel(int id)
        {
            BatteryModel mi = Table.SelectByID(id);
            return mi;
        }

		/// <summary>
		/// Static, so one cached array serves all instances; null means the next GetModels call
		/// reloads every row.
		/// </summary>
		private static BatteryModel[] _models = null;
        public BatteryModel[] GetModels()
        {
			if (_models == null)
			{
				_models = Table.SelectAll();
			}

            return _models;
        }

        public DataTable GetSchemaTable()
        {
            DataTable schema = Table.SchemaTable;
            return schema;
        }

        /// <summary>
        /// An ID of zero or less means a new row, which is inserted. Any other ID writes only the
        /// favorite flag and the alias of the existing row. A null model throws inside the try, so
        /// the method returns false.
        /// </summary>
        public bool SaveBatteryModel(BatteryModel mi)
        {
            try
            {
                mi.LastModified = DateTime.Now;
                if (mi.ID <= 0)
                {
                    Table.Insert(mi);

					_models = null;
                }
                else
                {
                    Table.UpdateFavorite(mi);
                    Table.UpdateAliasName(mi);
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Error("Unable to save battery model to database", ex);
                return false;
            }
        }

        public bool SaveBatteryModelFavorite(BatteryModel mi)
        {
            try
            {
                mi.LastModified = DateTime.Now;
                if (mi.ID > 0)
                {
                    Table.UpdateFavorite(mi);
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Error("Unable to save battery model to database", ex);
                return false;
            }
        }

        public bool SaveBatteryModelAlias(BatteryModel mi)
        {
            try
            {
                mi.LastModified = DateTime.Now;
                if (mi.ID > 0)
                {
                    Table.UpdateAliasName(mi);
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Error("Unable to save battery model to database", ex);
                return false;
            }
        }
        public bool SaveBatteryModelDescription(BatteryModel mi)
        {
            try
            {
                mi.LastModified = DateTime.Now;
                if (mi.ID > 0)
                {
                    Table.UpdateDescription(mi);
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Error("Unable to save battery model description to database", ex);
                return false;
            }
        }

        public bool DeleteBatteryModel(BatteryModel mi)
        {
            try
            {
                if (mi != null)
                {
                    Table.DeleteByID(mi.ID);
                }

				// The cache is cleared even when the model is null and nothing was deleted.
				_models = null;
                return true;
            }
            catch (Exception ex)
            {
                log.Error("Unable to delete battery model", ex);
                return false;
            }
        }

		/// <summary>
		/// Passes a single-space description and an empty QSMS string, so models imported here
		/// always get QSMSModelFlag 0 and QSMSModelString " ".
		/// </summary>
		public int UpdateBatteryModel(string manufacturer, string modelName, CCodeBL ccode, bool overwrite)
		{
			return UpdateBatteryModel(manufacturer, modelName, " ", ccode, "", overwrite);
		}

		public int UpdateBatteryModel(string manufacturer, string modelName, string description, CCodeBL ccode, string qsmsString, bool overwrite)
		{
			// Returns 0 when nothing changed: an existing model with overwrite false, a failed
			// write or an exception. Returns 1 when an existing row was updated and 2 when a new
			// row was inserted.
			const int NOTHING = 0, UPDATED = 1, ADDED = 2;

			int result = NOTHING;
			try
			{
				// A QS3 model replaces its QSMS base model
				if (modelName.EndsWith(BatteryModelsBL.ModelNameQsmsSuffix))
				{
					// Example: "AB-QS3" gives "AB-QSMS". Replace changes every occurrence of the
					// suffix, not only the trailing one.
					string baseModelName = modelName.Replace(BatteryModelsBL.ModelNameQsmsSuffix, "-QSMS");
					BatteryModel baseModel = Table.SelectByModelName(baseModelName);
                    if (baseModel != null)
                    {
                        Table.DeleteByID(baseModel.ID);   // Delete the QS base model since the new model is a QS model
                    }
				}

				// The lookup is by model name only, so the manufacturer argument does not choose
				// the row to update. It is used for logging and, on insert, to set ManufacturerID.
				BatteryModel mi = Table.SelectByModelName(modelName);
				if (mi != null)
				{
					if (overwrite)
					{
						log.Info(string.Format("Updating battery model: {0} {1}", manufacturer, modelName));
						mi.CCode  = ccode.CCode;
                        mi.CCodeDefault = "400606005055003457";
						mi.Rating = ccode.Rating;
						mi.Voltage = ccode.Voltage;
                        mi.Chemistry = "Li"; // Set all to 'Li'
                        mi.Description = description;

						// The QS flag needs both the suffix and a non-empty QSMS string; a QS3
						// name with an empty string is stored as not QS.
						if (modelName.EndsWith(BatteryModelsBL.ModelNameQsmsSuffix) && (!string.IsNullOrEmpty(qsmsString)))
						{
							// A QS Model
							mi.QSMSModelString = qsmsString;
							mi.QSMSModelFlag = 1; // Set to Yes
						}
						else
						{
							// Not a QS model
							mi.QSMSModelString = " ";
							mi.QSMSModelFlag = 0; // Set to No
						}

						if (Table.Update(mi, mi.ID))
						{
							result = UPDATED;
						}
					}
				}
				else
				{
					log.Info(string.Format("Adding new battery model: {0} {1}", manufacturer, modelName));
					mi = new BatteryModel();
					mi.Alias = "";
					mi.C7Adapter = "N/A";
					mi.CCode = ccode.CCode;
                    mi.CCodeDefault = "400606005055003457";
                    mi.Chemistry = "Li";
					mi.Favorite = false;
					mi.ModelName = modelName;
                    mi.Description = description;

					if (modelName.EndsWith(BatteryModelsBL.ModelNameQsmsSuffix) && (!string.IsNullOrEmpty(qsmsString)))
					{
						// A QS Model
						mi.QSMSModelString = qsmsString;
						mi.QSMSModelFlag = 1; // Set to Yes
					}
					else
					{
						// Not a QS model
						mi.QSMSModelString = " ";
						mi.QSMSModelFlag = 0; // Set to No
					}

					// A manufacturer that is missing by name is created and saved before its ID is
					// copied to the model.
					Manufacturer man = _manufacturers.GetManufacturer(manufacturer);
					if (man == null)
					{
                        log.Info("Adding new manufacturer to database " + manufacturer);
                        man = new Manufacturer();
                        man.Name = manufacturer;
                        _manufacturers.SaveToDatabase(man);
					}

					if (man != null)
					{
						mi.ManufacturerID = man.ID;
					}
					mi.Rating = ccode.Rating;
					mi.Voltage = ccode.Voltage;

					if (Table.Insert(mi))
					{
						result = ADDED;
					}
				}

				// Reached on every path without an exception, including when nothing changed, so
				// the cache is dropped each time.
				_models = null;
				return result;
			}
			catch (Exception ex)
			{
				log.Error("Unable to update battery model", ex);
				return NOTHING;
			}
		}

        /// <summary>
        /// Only drops the table reference; the static model cache is kept.
        /// </summary>
        public void Dispose()
        {
            _table = null;
        }
    }
}
