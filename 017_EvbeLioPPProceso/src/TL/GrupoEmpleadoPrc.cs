using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Grupo de cada empleado (GRUPOEMPLEADO_TAH): 055 EmpleadoUC lee el activo y guarda el que se elige.
    /// </summary>
    public class GrupoEmpleadoPrc : BasePrc
    {
        public GrupoEmpleadoPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// El grupo activo del empleado del modelo, o null si no tiene.
        /// </summary>
        public GrupoEmpleado_MAH SeleccionarActivoPorEmpleado(GrupoEmpleado_MAH modelo)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT CODGRUPO, CODEMPLEADO FROM GRUPOEMPLEADO_TAH WHERE ACTIVO = 'S' AND CODEMPLEADO = "
                    + Motor.CrearParam(dcSel, "CODEMPLEADO", modelo.CODEMPLEADO);
                DataTable tabla = Motor.CargarDatos(dcSel);
                if (tabla.Rows.Count == 0)
                    return null;
                return new GrupoEmpleado_MAH()
                {
                    CODGRUPO = Convert.ToDecimal(tabla.Rows[0]["CODGRUPO"]),
                    CODEMPLEADO = Convert.ToDecimal(tabla.Rows[0]["CODEMPLEADO"])
                };
            }
        }

        /// <summary>
        /// Deja el grupo del modelo como el activo del empleado: actualiza su fila activa o, si no tiene, la inserta.
        /// </summary>
        public void InsertarOActualizar(GrupoEmpleado_MAH modelo)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcUpd = Motor.CrearCommand(cnBD))
            {
                dcUpd.CommandText = "UPDATE GRUPOEMPLEADO_TAH SET CODGRUPO = " + Motor.CrearParam(dcUpd, "CODGRUPO", modelo.CODGRUPO)
                    + " WHERE ACTIVO = 'S' AND CODEMPLEADO = " + Motor.CrearParam(dcUpd, "CODEMPLEADO", modelo.CODEMPLEADO);
                if (Motor.EjecutarNoQuery(dcUpd) > 0)
                    return;
            }
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcIns = Motor.CrearCommand(cnBD))
            {
                dcIns.CommandText = "INSERT INTO GRUPOEMPLEADO_TAH (CODGRUPO, CODEMPLEADO, ACTIVO) VALUES ("
                    + Motor.CrearParam(dcIns, "CODGRUPO", modelo.CODGRUPO) + ", " + Motor.CrearParam(dcIns, "CODEMPLEADO", modelo.CODEMPLEADO) + ", 'S')";
                Motor.EjecutarNoQuery(dcIns);
            }
        }
    }
}
