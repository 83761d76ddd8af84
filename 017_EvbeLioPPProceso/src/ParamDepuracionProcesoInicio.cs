/*
 * Plain holder of two settable values, a depuración process code kept as text and a cut-off date,
 * with no logic of its own.
 */
using System;
using System.Data.OleDb;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using Polly;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    public class ParamDepuracionProcesoInicio
    {
        public string CodDepuracionProceso { get; set; }
        public DateTime FechaCorte { get; set; }
    }
}
