/*
 * Reads an employee's bank account data and the catalogue of account types from
 * INFORMACIONBANCARIA_TPP and CUENTATIPO_TPP. Both lookups run synchronously on their own
 * connection. CODCUENTATIPO is kept as text both in the account model and as the key of the type
 * dictionary, so an account's type can be looked up in that dictionary directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Información bancaria del empleado (INFORMACIONBANCARIA_TPP) para los trámites.
    /// </summary>
    public class InformacionBancariaPrc : BasePrc
    {
        public InformacionBancariaPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// La cuenta del empleado con la FECHAINI más reciente; null si no tiene.
        /// </summary>
        public Task<InformacionBancaria_MPP> ObtenerInformacionBancariaPorEmpleadoReciente(decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // The subquery takes the latest FECHAINI over all of the employee's rows, whether
                // or not FECHAFIN is set, so a closed account can be returned. Rows sharing that
                // date all come back, and only the first is mapped.
                dcSel.CommandText = "SELECT IBA.CODEMPLEADO, IBA.NUMCUENTA, IBA.CODBANCO, IBA.FECHAINI, IBA.FECHAFIN, IBA.CUENTANOMINA, IBA.CODCUENTATIPO, IBA.CODCIUDAD, IBA.CODBANCOSUCURSAL" +
                    " FROM INFORMACIONBANCARIA_TPP IBA WHERE IBA.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                    " AND IBA.FECHAINI = (SELECT MAX(IBA2.FECHAINI) FROM INFORMACIONBANCARIA_TPP IBA2 WHERE IBA2.CODEMPLEADO = IBA.CODEMPLEADO)";
                DataTable tabla = Motor.CargarDatos(dcSel);
                if (tabla.Rows.Count == 0)
                    return Task.FromResult<InformacionBancaria_MPP>(null);
                DataRow fila = tabla.Rows[0];
                // Only FECHAFIN and CODBANCOSUCURSAL accept NULL. A NULL in CODBANCO,
                // CUENTANOMINA, CODCIUDAD or FECHAINI makes Convert throw InvalidCastException.
                return Task.FromResult(new InformacionBancaria_MPP()
                {
                    CODEMPLEADO = Convert.ToDecimal(fila["CODEMPLEADO"]),
                    NUMCUENTA = fila["NUMCUENTA"].ToString(),
                    CODBANCO = Convert.ToDecimal(fila["CODBANCO"]),
                    FECHAINI = Convert.ToDateTime(fila["FECHAINI"]),
                    FECHAFIN = fila["FECHAFIN"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHAFIN"]),
                    CUENTANOMINA = Convert.ToDecimal(fila["CUENTANOMINA"]),
                    CODCUENTATIPO = fila["CODCUENTATIPO"].ToString(),
                    CODCIUDAD = Convert.ToDecimal(fila["CODCIUDAD"]),
                    CODBANCOSUCURSAL = fila["CODBANCOSUCURSAL"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(fila["CODBANCOSUCURSAL"])
                });
            }
        }

        /// <summary>
        /// Código y nombre de los tipos de cuenta (CUENTATIPO_TPP), por nombre.
        /// </summary>
        public Dictionary<string, string> ObtenerTodosLosTiposCuentas()
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT CODCUENTATIPO, CUENTATIPO FROM CUENTATIPO_TPP ORDER BY CUENTATIPO";
                // Codes become the keys, so a repeated CODCUENTATIPO makes ToDictionary throw
                // ArgumentException. An empty table gives an empty dictionary.
                return Motor.CargarDatos(dcSel).Rows.Cast<DataRow>().ToDictionary(fila => fila["CODCUENTATIPO"].ToString(), fila => fila["CUENTATIPO"].ToString());
            }
        }
    }
}
