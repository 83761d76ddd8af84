using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Reads and updates a claim's pre-payment-order answer, its files and its settlements through
    /// the context supplied by the motor.
    /// </summary>
    public class PreOTSancionMoraBD_TO : BaseBD
    {
        private readonly PEPrestacionContexto_TO _contexto;

        public PreOTSancionMoraBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.PEPrestacionContexto_TO;
        }

        /// <summary>
        /// Obtiene la respuesta general de pre OT Sancion Mora
        /// </summary>
        /// <param name="codPrestacion">Cod de la prestacion</param>
        /// <returns>Respuesta general de Sancion Mora</returns>
        public PreOTSancionMora_MPE_TO SeleccionarPreOTSancionMora(decimal codPrestacion)
        {
            // Returns null when the claim has no answer.
            return _contexto.PreOTSancionMora_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Obtiene la lista de respuestas de los archivos de pre OT Sancion Mora
        /// </summary>
        /// <param name="codPrestacion">Cod de la prestacion</param>
        public List<PreOTSancionMoraArchivo_MPE_TO> SeleccionarPreOTSancionMoraArchivoLista(decimal codPrestacion)
        {
            return _contexto.PreOTSancionMoraArchivo_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        /// <summary>
        /// Selecciona la lista de respuestas
        /// </summary>
        /// <returns>Lista de respuestas</returns>
        public List<SancionMoraRespuesta_MPE_TO> SeleccionarSancionMoraRespuestaLista()
        {
            return _contexto.SancionMoraRespuesta_MPE.ToList();
        }

        /// <summary>
        /// Actualiza la ruta del archivo de respuesta
        /// </summary>
        /// <param name="codPrestacion">Cod de la prestacion</param>
        /// <param name="codArchivo">Cod del archivo</param>
        /// <param name="nombreOriginal">Nombre original del archivo de respuesta</param>
        /// <param name="nombre">Nombre del archivo de respuesta</param>
        /// <param name="ruta">Ruta del archivo de respuesta</param>
        public void ActualizarRespuestaArchivo(decimal codPrestacion, decimal codArchivo, string nombreOriginal, string nombre, string ruta)
        {
            PreOTSancionMoraArchivo_MPE_TO item = _contexto.PreOTSancionMoraArchivo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODARCHIVO == codArchivo);
            // When no file matches the claim and code, nothing is written and no error is raised.
            if (item != null)
            {
                item.NOMBREORIGINAL = nombreOriginal;
                item.NOMBRE = nombre;
                item.RUTA = ruta;
                // SaveChanges commits every pending change tracked by this context, not only this
                // file.
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Selecciona el item de la liquidacion por prestacion
        /// </summary>
        /// <param name="codPrestacion">Cod de la prestacion</param>
        /// <returns>Item de la liquidacion</returns>
        public PrestacionLiquidacion_MPE_TO SeleccionarLiquidacionItemActual(decimal codPrestacion)
        {
            var liquidacion = _contexto.PrestacionLiquidacion_MPE.Where(l => l.CODPRESTACION == codPrestacion);
            return liquidacion.FirstOrDefault();
        }

        /// <summary>
        /// Selecciona la lista del detalle de liquidacion por prestacion
        /// </summary>
        /// <param name="codPrestacion">Cod de la prestacion</param>
        /// <param name="codFactorLista">Lista de factores</param>
        /// <returns>Lista del detalle de la liquidacion</returns>
        public List<PrestacionLiquidacionDet_MPE_TO> SeleccionarLiquidacionDetActual(decimal codPrestacion, List<string> codFactorLista)
        {
            // Contains on the factor list is applied in the query, so filtering happens in the
            // database.
            var lista = _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion && codFactorLista.Contains(x.CODFACTOR)).ToList();
            // Factor names are attached after loading; unmatched codes leave FACTOR null.
            var listaF = _contexto.PrestacionFactor_MPE.ToList();
            foreach (var item in lista)
                item.FACTOR = listaF?.FirstOrDefault(x => x.CODFACTOR == item.CODFACTOR)?.FACTOR;
            return lista;
        }

        /// <summary>
        /// Obtiene el ultimo consecutivo de la liquidacion
        /// </summary>
        /// <param name="codPrestacion">Cod de la prestacion</param>
        /// <returns>Consecutivo de la ultima liquidacion</returns>
        public decimal UltimoConsecutivoLiquidacion(decimal codPrestacion)
        {
            decimal ultimoConsecutivo = 0;
            // Max over an empty set throws for a non-nullable decimal, so Any guards it and 0
            // stands for no history; consecutives 1, 2 and 3 give 3.
            if (_contexto.PreLiquidacion_H_MPE.Any(x => x.CODPRESTACION == codPrestacion))
                ultimoConsecutivo = _contexto.PreLiquidacion_H_MPE.Where(x => x.CODPRESTACION == codPrestacion).Max(x => x.CONSECUTIVO);
            return ultimoConsecutivo;
        }

        /// <summary>
        /// Selecciona el item de la ultima liquidacion por prestacion
        /// </summary>
        /// <param name="codPrestacion">Cod de la prestacion</param>
        /// <returns>Item de la liquidacion</returns>
        public PreLiquidacion_H_MPE_TO SeleccionarLiquidacionItemAnterior(decimal codPrestacion)
        {
            decimal ultimoConsecutivo = UltimoConsecutivoLiquidacion(codPrestacion);
            // A consecutive of 0 means the claim has no historical settlement.
            if (ultimoConsecutivo > 0)
            {
                var liquidacion = _contexto.PreLiquidacion_H_MPE.Where(l => l.CODPRESTACION == codPrestacion && l.CONSECUTIVO == ultimoConsecutivo);
                return liquidacion.FirstOrDefault();
            }
            else
                return null;
        }

        /// <summary>
        /// Selecciona la lista del detalle de liquidacion por prestacion
        /// </summary>
        /// <param name="codPrestacion">Cod de la prestacion</param>
        /// <param name="codFactorLista">Lista de factores</param>
        /// <returns>Lista del detalle de la liquidacion</returns>
        public List<PreLiquidacionDet_H_MPE_TO> SeleccionarLiquidacionDetAnterior(decimal codPrestacion, List<string> codFactorLista)
        {
            decimal ultimoConsecutivo = UltimoConsecutivoLiquidacion(codPrestacion);

            // With no history this returns null, not an empty list, so callers must check for null
            // before iterating.
            if (ultimoConsecutivo > 0)
            {
                // Only rows of the latest consecutive are kept; an empty factor list yields an
                // empty result.
                var lista = _contexto.PreLiquidacionDet_H_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CONSECUTIVO == ultimoConsecutivo && codFactorLista.Contains(x.CODFACTOR)).ToList();
                // The whole factor table is loaded once and matched in memory; a code without a
                // factor row leaves FACTOR null.
                var listaF = _contexto.PrestacionFactor_MPE.ToList();
                foreach (var item in lista)
                    item.FACTOR = listaF?.FirstOrDefault(x => x.CODFACTOR == item.CODFACTOR)?.FACTOR;

                return lista;
            }
            else
                return null;
        }
    }
}
