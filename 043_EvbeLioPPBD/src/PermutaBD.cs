using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using Sucursal_MPP = EvbeLio.CL.Modelo.Sucursal_MPP;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Consultas de la permuta de cargos entre dos empleados (017 PermutaPrc): datos del empleado (INFOEMPLEADOPERMUTAS_VPP),
    /// listas de sucursales y de actos administrativos, y detalles de vinculación desde la fecha de la permuta.
    /// </summary>
    public class PermutaBD : BaseBD
    {
        public PermutaBD(Motor MotorBD)
            : base(MotorBD)
        {
        }

        /// <summary>Los datos del empleado en su detalle de vinculación más reciente; null si no tiene.</summary>
        public InfoEmpleadoPermuta_MVPP ObtenerDatosEmpleado(decimal CodEmpleado)
        {
            using (BDContextPermuta contexto = new BDContextPermuta(Motor))
            {
                return contexto.InfoEmpleadoPermuta_MVPP.Where(x => x.CODEMPLEADO == CodEmpleado)
                    .OrderByDescending(x => x.NUMVINCULACION).ThenByDescending(x => x.VINCULACIONDET).FirstOrDefault();
            }
        }

        public List<Sucursal_MPP> ListaSucursal()
        {
            using (BDContextPermuta contexto = new BDContextPermuta(Motor))
            {
                return contexto.Sucursal_MPP.OrderBy(x => x.SUCURSAL).ToList();
            }
        }

        public List<ActoAdministrativo_MTH> ListaActoAdministrativo()
        {
            using (BDContextPermuta contexto = new BDContextPermuta(Motor))
            {
                return contexto.ActoAdministrativo_MTH.OrderBy(x => x.ACTOADMINISTRATIVO).ToList();
            }
        }

        /// <summary>Si la vinculación ya tiene un detalle que inicia en la fecha de la permuta o después.</summary>
        public bool ExisteVinculacionDetPermuta(decimal NumVinculacion, DateTime FechaIni)
        {
            using (BDContextPermuta contexto = new BDContextPermuta(Motor))
            {
                return contexto.VinculacionDet_MPP.Any(x => x.NUMVINCULACION == NumVinculacion && x.FECHAINI >= FechaIni);
            }
        }
    }
}
