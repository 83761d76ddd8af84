/*
 * Carries what is saved when a prestacion moves through a gestion step: the step, the prestacion
 * and its radicado, its current state and process, the step state, the sustanciacion user and an
 * observation.
 */
using FendaNo.Modelo.PE;
using EvbeLio.HG.Modelo;
using System;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionHWOT_Guardar
    {
        public EnumPasoGestionOT PasoGestion { get; set; }
        public decimal CodPrestacion { get; set; }  
        public string TipoPrestacion { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }        
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodProcesoPrestacionActual { get; set; }        
        public EnumEstadoPaso EstadoPaso { get; set; }       
        public string UsuarioSustanciacion { get; set; }        
        public string Observacion { get; set; }        
        /// <summary>
        /// ProcesoPrestacion has no initializer, so it stays null until a caller sets it.
        /// </summary>
        public ProcesoPrestacionOT_MPE ProcesoPrestacion { get; set; }        
    }
}
