using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.EO.BD.Contexto;
using EvbeLio.EO.Modelo;

// The members of CaracteristicaOcurrenciaDB that CaracteristicaOcurrenciaPrc (051) calls and no
// piece of the class holds. Written from their callers and the neighbouring pieces (.3, .6, .8).
namespace EvbeLio.EO.BD
{
    public partial class CaracteristicaOcurrenciaDB : BaseBD
    {
        /// <summary>
        /// Proceso de Eliminacion: las caracteristicas de la ocurrencia
        /// </summary>
        public void Eliminar(CaracteristicaOcurrencia_MEO Modelo)
        {
            Motor.Seguridad.Permiso("CARACTERISTICAOCURRENCIA_TEO", "D");
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                var registros = Contexto.CaracteristicaOcurrencia_MEO.Where(x => x.CODOCURRENCIA == Modelo.CODOCURRENCIA).ToList();
                Contexto.CaracteristicaOcurrencia_MEO.RemoveRange(registros);
                Contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Elimina el registro de continuidad de la ocurrencia con la fecha inicial dada
        /// </summary>
        public void EliminarContinuidad(CaracteristicaOcurrencia_MEO Modelo)
        {
            Motor.Seguridad.Permiso("CARACTERISTICAOCURRENCIA_TEO", "D");
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                var registros = Contexto.CaracteristicaOcurrencia_MEO.Where(x => x.CODOCURRENCIA == Modelo.CODOCURRENCIA
                    && x.CODCARACTERISTICAOCURRENCIA == Modelo.CODCARACTERISTICAOCURRENCIA
                    && x.FECHAINICIAL == Modelo.FECHAINICIAL).ToList();
                Contexto.CaracteristicaOcurrencia_MEO.RemoveRange(registros);
                Contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Motivos de ocurrencia
        /// </summary>
        public List<MotivoOcurrencia_MEO> Seleccionar()
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                return Contexto.MotivoOcurrencia_MEO.ToList();
            }
        }

        /// <summary>
        /// Cuenta los detalles de vinculacion (tipo 2) que toman la vinculacion como referencia; las
        /// fechas sin valor (DateTime.MinValue) no filtran.
        /// </summary>
        public decimal OcurrenciaEnReferencia(decimal Numvinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                var consulta = Contexto.VinculacionDet_MPP.Where(vd => vd.REFNUMVINCULACION == Numvinculacion && vd.TIPOREG == 2);
                if (FechaIni != new DateTime())
                    consulta = consulta.Where(vd => vd.FECHAFIN == null || vd.FECHAFIN >= FechaIni);
                if (FechaFin != new DateTime())
                    consulta = consulta.Where(vd => vd.FECHAINI <= FechaFin);
                return consulta.Count();
            }
        }

        /// <summary>
        /// Cuenta los detalles que toman la vinculacion como referencia vigentes en la fecha de retiro
        /// </summary>
        public decimal OcurrenciaEnReferenciaFechaRetiro(decimal Numvinculacion, DateTime RetiroFecha)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                return Contexto.VinculacionDet_MPP.Count(vd => vd.REFNUMVINCULACION == Numvinculacion && vd.TIPOREG == 2
                    && vd.FECHAINI <= RetiroFecha && (vd.FECHAFIN == null || vd.FECHAFIN >= RetiroFecha));
            }
        }

        /// <summary>
        /// Ocurrencia de referencia: la del titular (detalle abierto de la vinculacion) y la encargada
        /// (ocurrencia referida por ese detalle). Null cuando no hay detalle abierto.
        /// </summary>
        public (decimal? resultadoTitular, decimal? resultadoEncargado) OcurrenciaReferencia(decimal CodEmpleado, decimal Numvinculacion)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                var detalle = Contexto.VinculacionDet_MPP
                    .Where(vd => vd.CODEMPLEADO == CodEmpleado && vd.NUMVINCULACION == Numvinculacion && vd.TIPOREG == 2 && vd.FECHAFIN == null)
                    .OrderByDescending(vd => vd.FECHAINI)
                    .Select(vd => new { vd.CODOCURRENCIA, vd.CODOCURRENCIAREF })
                    .FirstOrDefault();
                return (detalle?.CODOCURRENCIA, detalle?.CODOCURRENCIAREF);
            }
        }

        /// <summary>
        /// Caracteristica con prorroga temporal vigente en la fecha para el titular y la ocurrencia; 0 si no hay
        /// </summary>
        public decimal TitularConProrroga(decimal CodEmpleado, decimal NumVinculacion, DateTime Fecha, decimal CodOcurrenciaRef)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                return Contexto.CaracteristicaOcurrencia_MEO
                    .Where(c => c.CODOCURRENCIA == CodOcurrenciaRef && c.CODEMPLEADOTITULAR == CodEmpleado && c.VACANTETEMPORALPRORROGA == "S"
                        && c.FECHAINICIAL <= Fecha && (c.FECHAFINAL == null || c.FECHAFINAL >= Fecha))
                    .Select(c => c.CODCARACTERISTICAOCURRENCIA)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Fechas de la ultima prorroga del titular con la vinculacion encargada; vacias si no hay
        /// </summary>
        public (string fechaIni, string fechaFin) FechasProrroga(decimal CodEmpleadoTitular, decimal NumVinculacionEncargada)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                var ultima = Contexto.CaracteristicaOcurrencia_MEO
                    .Where(c => c.CODEMPLEADOTITULAR == CodEmpleadoTitular && c.NUMVINCULACIONENCARGADA == NumVinculacionEncargada
                        && c.VACANTETEMPORALPRORROGA == "S" && c.FECHAFINAL != null)
                    .OrderByDescending(c => c.CODCARACTERISTICAOCURRENCIA)
                    .FirstOrDefault();
                if (ultima == null)
                    return ("", "");
                return (ultima.FECHAINICIAL.ToString(), ultima.FECHAFINAL.ToString());
            }
        }

        /// <summary>
        /// Como EmpleadoAusenciaRetiroFecha, sin fecha de retiro: ausencia 'R' del empleado dentro de la
        /// frecuencia de un detalle tipo 2 cuya ocurrencia es referida por otro detalle.
        /// </summary>
        public decimal EmpleadoAusenciaFrecRef(decimal CodEmpleado)
        {
            using (BDContextoCaracteristicaOcurrencia BDcontexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                return (from a in BDcontexto.Ausencia_MSS
                        join vd in BDcontexto.VinculacionDet_MPP on a.CODEMPLEADO equals vd.CODEMPLEADO
                        join vd1 in BDcontexto.VinculacionDet_MPP on vd.CODOCURRENCIA equals vd1.CODOCURRENCIAREF
                        join f in BDcontexto.Frecuencia_MCL on vd.CODFRECUENCIA equals f.CODFRECUENCIA
                        where a.CODEMPLEADO == CodEmpleado && a.ESTADO == "R" && vd.TIPOREG == 2
                           && ((a.FECHAINICIO >= f.FECHAINI && a.FECHAINICIO <= f.FECHAFIN) || (a.FECHAFIN >= f.FECHAINI && a.FECHAFIN <= f.FECHAFIN))
                           && ((vd1.FECHAINI >= f.FECHAINI && vd1.FECHAINI <= f.FECHAFIN) || (vd.FECHAFIN == null && vd.FECHAINI <= f.FECHAFIN))
                        select vd.CODEMPLEADO).Distinct().Count();
            }
        }

        /// <summary>
        /// Ausencia 'R' del empleado dentro de la frecuencia de un detalle tipo 2, sin ocurrencia de referencia.
        /// </summary>
        public decimal EmpleadoAusenciaFrecSinOcurrencia(decimal CodEmpleado)
        {
            using (BDContextoCaracteristicaOcurrencia BDcontexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                return (from a in BDcontexto.Ausencia_MSS
                        join vd in BDcontexto.VinculacionDet_MPP on a.CODEMPLEADO equals vd.CODEMPLEADO
                        join f in BDcontexto.Frecuencia_MCL on vd.CODFRECUENCIA equals f.CODFRECUENCIA
                        where a.CODEMPLEADO == CodEmpleado && a.ESTADO == "R" && vd.TIPOREG == 2
                           && ((a.FECHAINICIO >= f.FECHAINI && a.FECHAINICIO <= f.FECHAFIN) || (a.FECHAFIN >= f.FECHAINI && a.FECHAFIN <= f.FECHAFIN))
                        select vd.CODEMPLEADO).Distinct().Count();
            }
        }
    }
}
