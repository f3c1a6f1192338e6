/*
 * Holds one battery description as public fields with defaults, and converts it to and from a
 * comma-separated string. Parse splits the input, takes the first three parts as trimmed text and
 * the rest as integers, and logs and returns false on failure. Encode writes the same fields in
 * the same order and always adds Version, so when no text field contains a comma its 19-part
 * output parses back into equal values.
 */
using System;
using Evdarex.C5100.Communication;
using System.Reflection;
using log4net;


namespace Evdarex.C5100.Communication
{
  public class QSMSMatrix
  {
    private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

    #region Members. Don't publish!!!

    public String BatteryID = "Battery ID";
    public String Manufacturer = "Manufacturer";
    public String Model = "User Model";
    public Int32 BatteryType = 40;
    public Int32 Cells = 1;
    public Int32 Capacity = 2000;
    public Int32 CRateCharge = 100;
    public Int32 CRateDischarge = 100;
    public Int32 MaxChargeVoltage_mV = 4200;
    public Int32 EndofCharge_Idx = 5;
    public Int32 Frequency = 1000;
    public Int32 Imaginary = 1000;
    public Int32 Real = 0;
    public Int32 Threshold1 = 200;
    public Int32 Threshold2 = 254;
    public Int32 FilterValue = 0;
    public Int32 FilterFlag = 0;
    public Int32 Step = 5;
    /// <summary>
    /// Has no initializer, so it stays 0 until Parse sets it.
    /// </summary>
    public Int32 Version;
    #endregion

    #region Methods

    /// <summary>
    /// Constructor.
    /// </summary>
    public QSMSMatrix()
    {
    }

    /// <summary>
    /// Parse matrix string coming from SPIDER
    /// </summary>
    /// <param name="matrix">Matrix</param>
    /// <returns>True if parsed ok</returns>
    public Boolean Parse( String matrix )
    {
      // A null matrix throws here, outside the try, so the exception reaches the caller instead of
      // producing false.
      String[] arr = matrix.Split( new Char[] { ',' } );
      // With fewer than 18 parts, such as "a,b,c" giving 3, no field is changed.
      if ( arr == null || arr.Length < 18 )
        return false;
      try
      {
        // Only the three text parts are trimmed; a comma inside any of them would shift every
        // later index.
        BatteryID = arr[0].Trim();
        Manufacturer = arr[1].Trim();
        Model = arr[2].Trim();
        // A numeric field that is not an integer throws, and Parse returns false, but fields
        // assigned before the failing one keep their new values.
        BatteryType = Convert.ToInt32( arr[3] );
        Cells = Convert.ToInt32( arr[4] );
        Capacity = Convert.ToInt32( arr[5] );
        CRateCharge = Convert.ToInt32( arr[6] );
        CRateDischarge = Convert.ToInt32( arr[7] );
        MaxChargeVoltage_mV = Convert.ToInt32( arr[8] );
        EndofCharge_Idx = Convert.ToInt32( arr[9] );
        Frequency = Convert.ToInt32( arr[10] );
        Imaginary = Convert.ToInt32( arr[11] );
        Real = Convert.ToInt32( arr[12] );
        Threshold1 = Convert.ToInt32( arr[13] );
        Threshold2 = Convert.ToInt32( arr[14] );
        FilterValue = Convert.ToInt32( arr[15] );
        FilterFlag = Convert.ToInt32( arr[16] );
        Step = Convert.ToInt32( arr[17] );
        // Exactly 19 parts read Version; 18 parts, or 20 and more, set it to 0, and parts after
        // index 18 are ignored.
        if ( arr.Length == 19 )
          Version = Convert.ToInt32( arr[18] );
        else
          Version = 0;
        return true;
      }
      catch ( Exception e )
      {
        // The log entry holds the whole raw input string.
        log.Error( "Unable to parse QSMS matrix string:" + matrix, e );
      }
      return false;
    }

    /// <summary>
    /// Encode matrix so it could be send to SPIDER.
    /// </summary>
    /// <returns>Encoded string</returns>
    public String Encode()
    {
      // The order here must match the indices in Parse; reordering either one breaks the round
      // trip.
      String matrix = "";
      matrix += BatteryID + ",";
      matrix += Manufacturer + ",";
      matrix += Model + ",";
      matrix += BatteryType.ToString() + ",";
      matrix += Cells.ToString() + ",";
      matrix += Capacity.ToString() + ",";
      matrix += CRateCharge.ToString() + ",";
      matrix += CRateDischarge.ToString() + ",";
      matrix += MaxChargeVoltage_mV.ToString() + ",";
      matrix += EndofCharge_Idx.ToString() + ",";
      matrix += Frequency.ToString() + ",";
      matrix += Imaginary.ToString() + ",";
      matrix += Real.ToString() + ",";
      matrix += Threshold1.ToString() + ",";
      matrix += Threshold2.ToString() + ",";
      matrix += FilterValue.ToString() + ",";
      matrix += FilterFlag.ToString() + ",";
      matrix += Step.ToString() + ",";
      matrix += Version.ToString();
      return matrix;
    }

    public override String ToString()
    {
      // Gives only four fields, so its output is a summary and Parse rejects it for having fewer
      // than 18 parts.
      String str = "{0},{1},{2},{3}";
      str = String.Format( str, BatteryID, Manufacturer, Model, Capacity  );
      return str;
    }

    #endregion
  }
}
