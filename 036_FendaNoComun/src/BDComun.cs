/*
 * Builds SQL fragments that wrap a column expression or a date in the conversion function of the
 * configured database engine. Every method casts the integer ProveedorBD from the Settings_M given
 * to the constructor to EnumProveedorBD. It returns Oracle or SQL Server syntax for those two
 * cases and throws ApplicationException for any other value. The argument text is concatenated
 * unchanged, so callers pass a column name or expression.
 */
using System;

namespace FendaNo.Comun
{
    public class BDComun
    {
        private readonly Settings_M _settings;

        public BDComun(Settings_M settings)
        {
            _settings = settings;
        }

        public string ConvertToChar(string campo)
        {
            // The provider is read from the held settings object on every call, so a later change
            // to that shared Settings_M affects later calls.
            switch ((EnumProveedorBD)_settings.ProveedorBD)
            {
                case EnumProveedorBD.Oracle:
                    return ("TO_CHAR(" + campo + ")");
                case EnumProveedorBD.SQLServer:
                    return ("CONVERT(VARCHAR," + campo + ")");
                default:
                    throw new ApplicationException("Error homologando la función de bd ConvertToChar");
            }
        }

        public string ConvertToNumber(string campo)
        {
            switch ((EnumProveedorBD)_settings.ProveedorBD)
            {
                case EnumProveedorBD.Oracle:
                    return ("TO_NUMBER(" + campo + ")");
                case EnumProveedorBD.SQLServer:
                    return ("CONVERT(NUMERIC," + campo + ")");
                default:
                    throw new ApplicationException("Error homologando la función de bd ConvertToNumber");
            }
        }

        public string ConvertToDate(DateTime fecha)
        {
            switch ((EnumProveedorBD)_settings.ProveedorBD)
            {
                case EnumProveedorBD.Oracle:
                    // Only the date part of fecha goes into the literal; the time of day is
                    // dropped in both branches.
                    return ("TO_DATE('" + fecha.ToString("yyyy/MM/dd") + "','yyyy/mm/dd')");
                case EnumProveedorBD.SQLServer:
                    return ("CONVERT(DATETIME,'" + fecha.ToString("yyyy/MM/dd") + "',102)");
                default:
                    throw new ApplicationException("Error homologando la función de bd ConvertToDate");
            }
        }

        public string ConvertToUpper(string campo)
        {
            switch ((EnumProveedorBD)_settings.ProveedorBD)
            {
                case EnumProveedorBD.Oracle:
                    return ("UPPER(" + campo + ")");
                case EnumProveedorBD.SQLServer:
                    return ("UPPER(" + campo + ")");
                default:
                    throw new ApplicationException("Error homologando la función de bd ConvertToUpper");
            }
        }
        
    }
}
