using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Grupos de empleados (GRUPO_TAH), como los busca 055 EmpleadoUC.
    /// </summary>
    public class GrupoPrc : BasePrc
    {
        public GrupoPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// El grupo con el CODGRUPO del modelo o, si no trae CODGRUPO, con su CODALTERNO; null si no existe.
        /// </summary>
        public Grupo_MAH Seleccionar(Grupo_MAH modelo)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT CODGRUPO, CODALTERNO, GRUPO FROM GRUPO_TAH WHERE "
                    + (modelo.CODGRUPO != 0 ? "CODGRUPO = " + Motor.CrearParam(dcSel, "CODGRUPO", modelo.CODGRUPO)
                                            : "CODALTERNO = " + Motor.CrearParam(dcSel, "CODALTERNO", modelo.CODALTERNO));
                DataTable tabla = Motor.CargarDatos(dcSel);
                if (tabla.Rows.Count == 0)
                    return null;
                DataRow fila = tabla.Rows[0];
                return new Grupo_MAH()
                {
                    CODGRUPO = Convert.ToDecimal(fila["CODGRUPO"]),
                    CODALTERNO = fila["CODALTERNO"].ToString(),
                    GRUPO = fila["GRUPO"].ToString()
                };
            }
        }
    }
}
