using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Los parentescos (PARENTESCO_TPP) para los trámites del grupo familiar.
    /// </summary>
    public class ParentescoPrc : BasePrc
    {
        public ParentescoPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>Código y nombre de todos los parentescos, por nombre.</summary>
        public Dictionary<decimal, string> ObtenerTodosLosParentescos()
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODPARENTESCO, PARENTESCO FROM PARENTESCO_TPP ORDER BY PARENTESCO";
                return Motor.CargarDatos(dc).Rows.Cast<DataRow>().ToDictionary(fila => Convert.ToDecimal(fila["CODPARENTESCO"]), fila => fila["PARENTESCO"].ToString());
            }
        }
    }
}
