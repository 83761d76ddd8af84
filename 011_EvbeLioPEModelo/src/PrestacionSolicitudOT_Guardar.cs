/*
 * Carries the pieces of a prestacion to save in one call. Each of the cesantia, pension, auxilio,
 * representante and fallo objects has an Actualizar flag beside it. It also holds the current
 * process, the step state, the two users and the process record.
 */
using FendaNo.Modelo.PE;
using EvbeLio.HG.Modelo;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionSolicitudOT_Guardar
    {
        /// <summary>
        /// None of the entity objects has an initializer, so each is null until set, and its
        /// Actualizar flag defaults to false.
        /// </summary>
        public PrestacionOTCes_MPE Cesantia { get; set; }
        public bool ActualizarCesantia { get; set; }        
        public PrestacionOTPen_MPE Pension { get; set; }
        public bool ActualizarPension { get; set; }        
        public PrestacionOTAux_MPE Auxilio { get; set; }
        public bool ActualizarAuxilio { get; set; }        
        public PrestacionOTRepresenta_MPE Representante { get; set; } 
        public bool ActualizarRepresentante { get; set; }        
        public PrestacionOTFallo_MPE Fallo { get; set; }        
        public bool ActualizarFallo { get; set; }        
        public decimal CodProcesoPrestacionActual { get; set; }        
        public EnumEstadoPaso EstadoPaso { get; set; }        
        public string UsuarioDocumentos { get; set; }        
        public string UsuarioSustanciacion { get; set; }        
        public ProcesoPrestacionOT_MPE ProcesoPrestacion { get; set; }
    }
}
