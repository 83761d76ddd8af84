using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Proceso de trámites (módulo TL): lee un trámite de TRAMITE_TTL con el Motor de la conexión.
    /// </summary>
    public class TramitePrc : IDisposable
    {
        private Motor Motor;

        public TramitePrc(Motor motor)
        {
            Motor = motor;
        }

        /// <summary>
        /// El trámite del código dado, o null si no existe.
        /// </summary>
        public Tramite_MTL Seleccionar(decimal codTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "Select CodEmpleado, Datos from Tramite_TTL where CodTramite=" + Motor.CrearParam(dc, "CodTramite", codTramite);
                DataTable dt = Motor.CargarDatos(dc);
                if (dt.Rows.Count == 0)
                    return null;
                return new Tramite_MTL()
                {
                    CODEMPLEADO = Convert.ToDecimal(dt.Rows[0]["CodEmpleado"]),
                    DATOS = dt.Rows[0]["Datos"] == DBNull.Value ? null : dt.Rows[0]["Datos"].ToString()
                };
            }
        }

        public void Dispose()
        {
            Motor = null;
        }
    }
}
