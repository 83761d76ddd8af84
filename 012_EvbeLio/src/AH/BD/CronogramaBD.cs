using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.AH.BD
{
    /// <summary>
    /// BD de Cronograma_TH (cronogramas de cierre por tipo de novedad). Activo es el estado 1 (CodCronogramaEstado), con la
    /// fecha de hoy entre FechaIni y FechaFin, como lo consultan DonacionEmpleadoPrc y VinculacionDetBD.
    /// </summary>
    public class CronogramaBD : BaseBD
    {
        public CronogramaBD(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// True cuando hay un cronograma activo hoy para el tipo de novedad (CodNovedadTipo).
        /// </summary>
        public bool ExisteActivo(decimal CodNovedadTipo)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT 'X' FROM Cronograma_TH " +
                                      " WHERE CodNovedadTipo = " + Motor.CrearParam(Comando, "CodNovedadTipo", CodNovedadTipo) +
                                      " AND CodCronogramaEstado = " + Motor.CrearParam(Comando, "CodCronogramaEstado", 1) +
                                      " AND " + Motor.CrearParam(Comando, "Fecha", DateTime.Today) + " BETWEEN FechaIni AND FechaFin";
                return Motor.LeerEscalar(Comando, DBNull.Value) != DBNull.Value;
            }
        }
    }
}
