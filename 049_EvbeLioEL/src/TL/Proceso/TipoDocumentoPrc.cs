using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Los tipos de documento de identidad (TIPODOCUMENTO_TPP) para los trámites.
    /// </summary>
    public class TipoDocumentoPrc : BasePrc
    {
        public TipoDocumentoPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>Código y nombre de todos los tipos de documento, por nombre.</summary>
        public Dictionary<decimal, string> ObtenerTodosLosTiposDocumentos()
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODTIPODOCUMENTO, TIPODOCUMENTO FROM TIPODOCUMENTO_TPP ORDER BY TIPODOCUMENTO";
                return Motor.CargarDatos(dc).Rows.Cast<DataRow>().ToDictionary(fila => Convert.ToDecimal(fila["CODTIPODOCUMENTO"]), fila => fila["TIPODOCUMENTO"].ToString());
            }
        }
    }
}
