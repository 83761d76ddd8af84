using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// El equipo de trabajo (EQUIPOTRABAJO_TEO, el de 064's BDContextoEquipoTrabajo) visto desde la gestión de personal de los
    /// trámites: los subordinados activos de un jefe y el reemplazo que un empleado ejerce.
    /// </summary>
    public class EquipoTrabajoPrc : BasePrc
    {
        public EquipoTrabajoPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// El reemplazo activo que ejerce el empleado (ESREEMPLAZANTE 'S'): el jefe al que reemplaza y sus fechas; null si no
        /// reemplaza a nadie.
        /// </summary>
        public EquipoTrabajo_M CargarReemplazante(decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODEMPLEADO, CODEMPLEADOPADRE, FECHAINICIAL, FECHAFIN FROM EQUIPOTRABAJO_TEO WHERE CODEMPLEADO = " +
                    Motor.CrearParam(dc, "CODEMPLEADO", codEmpleado) + " AND ESTADO = 'A' AND ESREEMPLAZANTE = 'S'";
                DataTable dt = Motor.CargarDatos(dc);
                if (dt.Rows.Count == 0)
                    return null;
                DataRow fila = dt.Rows[0];
                return new EquipoTrabajo_M()
                {
                    CODEMPLEADO = Convert.ToDecimal(fila["CODEMPLEADO"]),
                    CODEMPLEADOPADRE = fila["CODEMPLEADOPADRE"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(fila["CODEMPLEADOPADRE"]),
                    FECHAINICIAL = fila["FECHAINICIAL"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHAINICIAL"]),
                    FECHAFIN = fila["FECHAFIN"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHAFIN"])
                };
            }
        }

        /// <summary>
        /// Los empleados a cargo del jefe (vínculo activo), con su nombre, por nombre.
        /// </summary>
        public List<EquipoTrabajo_M> ObtenerEmpleadosHijos(decimal codEmpleadoPadre)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                string concat = " " + Motor.Sql.Concat() + " ";
                dc.CommandText = "SELECT ET.CODEMPLEADO, ET.CODEMPLEADOPADRE, E.NOMBRE1" + concat + "' '" + concat + "E.APELLIDO1 NOMBRESEMPLEADO" +
                    " FROM EQUIPOTRABAJO_TEO ET INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = ET.CODEMPLEADO" +
                    " WHERE ET.CODEMPLEADOPADRE = " + Motor.CrearParam(dc, "CODEMPLEADOPADRE", codEmpleadoPadre) + " AND ET.ESTADO = 'A' ORDER BY 3";
                List<EquipoTrabajo_M> lista = new List<EquipoTrabajo_M>();
                foreach (DataRow fila in Motor.CargarDatos(dc).Rows)
                    lista.Add(new EquipoTrabajo_M()
                    {
                        CODEMPLEADO = Convert.ToDecimal(fila["CODEMPLEADO"]),
                        CODEMPLEADOPADRE = Convert.ToDecimal(fila["CODEMPLEADOPADRE"]),
                        NOMBRESEMPLEADO = fila["NOMBRESEMPLEADO"].ToString()
                    });
                return lista;
            }
        }
    }
}
