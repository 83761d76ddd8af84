using FendaNo.Modelo.Particular.PE;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    //================ PROCESO ACCIÓN ================//

    //Solicitar lista de: Pasos del proceso segun el detalle de su estado o paso actual
    public class SeleccionarProcesoAccionRequest
    {
        /// <summary>
        /// All three are non-nullable, so a value left out of the request arrives as 0.
        /// </summary>
        public decimal CodProcesoPaso {  get; set; }
        public decimal CodEstadoPaso {  get; set; }
        public decimal CodEntidad {  get; set; }
    }

    //Se consulta con el CodigoEstadoPaso y CodigoProcesoPaso según si está en NovedadIniciada
    public class ProcesoAccion_MFM
    {
        /// <summary>
        /// CODPROCESOPASOSIGUIENTE and CODESTADOPASOSIGUIENTE are nullable and start null, so a row
        /// may name no next step or next state.
        /// </summary>
        public decimal CODPROCESOACCION { get; set; }

        // Paso actual pendiente por cumplir
        public decimal CODPROCESOPASO { get; set; }

        // Estado actual de dicho paso actual
         
        public decimal CODESTADOPASO { get; set; } 

        // Siguiente paso que debería seguirse
        public decimal? CODPROCESOPASOSIGUIENTE { get; set; } = null!;

        // ESTADO DE LA NOVEDAD
        public decimal CODESTADONOVEDAD { get; set; }

        //ESTADO PASO SIGUIENTE
        public decimal? CODESTADOPASOSIGUIENTE { get; set; } = null!;
    }
}
