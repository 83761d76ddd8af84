/*
 * Answers yes-or-no questions about occurrence records by filtering rows from
 * CaracteristicasOcurrenciaBD with LINQ and reducing them with Any. An occurrence covers the days
 * from its FECHAOCURRENCIA through FECHAOCURRENCIA plus DIASCALENDARIO minus one, checked for both
 * the a_ and ap_ column sets. Results are wrapped in small model objects or returned as bool.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.Modelo;

//PAQUETE: Humano.EO.BD.BD
namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Consultas sobre CaracteristicaOcurrencia_TEO
    /// Descripcion:
    /// Fabrica CaracteristicaOcurrenciaDB
    /// </summary>
    public partial class CaracteristicaOcurrenciaDB : BaseBD
    {
        public OcurrenciasVigentesActuales OcurrenciasVigentesActuales(decimal Ocurrencia, DateTime Fecha)
        {

            // A row passes when its a_ or its ap_ window contains Fecha, ends included: a start of
            // 1 March with 3 days covers 1 to 3 March. A null start is checked first, so .Value is
            // never read on it.
            var query = from a in CaracteristicasOcurrenciaBD.DataSource.
                        OcurrenciasVigentesActuales(Ocurrencia, Fecha)
                        where
                        ((a.a_FECHAOCURRENCIA != null && a.a_FECHAOCURRENCIA <= Fecha && a.a_FECHAOCURRENCIA.Value.AddDays((double)(a.a_DIASCALENDARIO - 1)) >= Fecha) ||
                        (a.ap_FECHAOCURRENCIA != null && a.ap_FECHAOCURRENCIA <= Fecha && a.ap_FECHAOCURRENCIA.Value.AddDays((double)(a.ap_DIASCALENDARIO - 1)) >= Fecha)
                        )
                        select a;

            OcurrenciasVigentesActuales Resultado =
                new OcurrenciasVigentesActuales(
                    query.Any(a => a.a_FECHAOCURRENCIA != null && a.a_FECHAOCURRENCIA <= Fecha && a.a_FECHAOCURRENCIA.Value.AddDays((int)a.a_DIASCALENDARIO - 1) >= Fecha),
                    query.Any(a => a.ap_FECHAOCURRENCIA != null && a.ap_FECHAOCURRENCIA <= Fecha && a.ap_FECHAOCURRENCIA.Value.AddDays((int)a.ap_DIASCALENDARIO - 1) >= Fecha));
            return Resultado;
        }

        public OcurrenciasVigentesCreadas OcurrenciasVigentesCreadas(decimal CodEmpleado, decimal Numvinculacion, decimal CodOcurrenciaRef)
        {
            // A row counts when its state is A or R, or when it is preventive (PREVENTIVO equal to
            // 1) and in state F.
            var query = from a in CaracteristicasOcurrenciaBD.OcurrenciasVigentesCreadas(CodEmpleado, Numvinculacion, CodOcurrenciaRef)
                        where
                        (a.OESTADO == "A" || a.OESTADO == "R")
                        || (a.PREVENTIVO == decimal.One && a.OESTADO == "F")
                        select a;

            OcurrenciasVigentesCreadas Resultado = new OcurrenciasVigentesCreadas(query.Any());

            return Resultado;
        }

        public bool OcurrenciasVigentes(decimal Numvinculacion, DateTime RetiroFecha)
        {
            using (Motor.CrearCommand())
            {
                // True when at least one row for RetiroFecha belongs to Numvinculacion; the
                // selected OESTADO value plays no part in the answer.
                var query = from a in CaracteristicasOcurrenciaBD.DataSource.OcurrenciasVigentes(RetiroFecha)
                            where
                            a.NUMVINCULACION == Numvinculacion
                            select a.OESTADO;

                return query.Any();
            }
        }
        public bool ExisteCaracteristica(decimal Numvinculacion)
        {
            using (Motor.CrearCommand())
            {
                var query = CaracteristicasOcurrenciaBD.DataSource.ExisteCaracteristica(Numvinculacion);
                bool Resultado = query.Any();
                return Resultado;
            }
        }
        public void ValidarEstadoOcurrencia(decimal CodOcurrencia, DateTime FechaFinal)
        {
            using (Motor.CrearCommand())
            {
                // Here the window's last day is excluded and is compared with each row's own
                // FECHAACTUALIZACION: a start of 1 March with 3 days matches an update on 2 March
                // but not on 3 March. A null start makes the lifted <= false, so .Value is not
                // reached.
                var query = from a in CaracteristicasOcurrenciaBD.DataSource.ActualizaOcurrenciaEstado(CodOcurrencia, FechaFinal)
                            where
                            ((a.ap_FECHAOCURRENCIA <= a.FECHAACTUALIZACION && a.ap_FECHAOCURRENCIA.Value.AddDays((int)a.ap_DIASCALENDARIO - 1) > a.FECHAACTUALIZACION) ||
                             (a.a_FECHAOCURRENCIA <= a.FECHAACTUALIZACION && a.a_FECHAOCURRENCIA.Value.AddDays((int)a.a_DIASCALENDARIO - 1) > a.FECHAACTUALIZACION))
                            select a;
                // Pairs the occurrence code with whether any window still held at its update date.
                ValidarEstadoOcurrencia_TEO Resultado = new ValidarEstadoOcurrencia_TEO(CodOcurrencia, query.Any());

            }
        }
    }
}
