/*
 * Lists every company in EMPRESA_TPP as Empresa_M objects sorted by name, opening its own
 * connection and command on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Las empresas (seccionales) de EMPRESA_TPP para los trámites.
    /// </summary>
    public class EmpresaPrc : BasePrc
    {
        public EmpresaPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>Todas las empresas, por nombre.</summary>
        public List<Empresa_M> ObtenerTodosEmpresa()
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODEMPRESA, EMPRESA FROM EMPRESA_TPP ORDER BY EMPRESA";
                // Each row becomes one Empresa_M, in the name order set by the query's ORDER BY;
                // an empty table gives an empty list, not null.
                return Motor.CargarDatos(dc).Rows.Cast<DataRow>().Select(fila => new Empresa_M()
                {
                    CODEMPRESA = Convert.ToDecimal(fila["CODEMPRESA"]),
                    EMPRESA = fila["EMPRESA"].ToString()
                }).ToList();
            }
        }
    }
}
