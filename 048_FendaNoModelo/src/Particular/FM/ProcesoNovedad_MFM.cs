/*
 * Request and result shapes for a novelty process. One request selects by novelty and
 * process-novelty codes. Another updates a process novelty with a step state and an entity. The
 * result row holds the current step, its state, and creation and modification audit data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    //================ NOVEDAD ================//


    //########### OPCIÓN 1 ##########//
    //Añadir una novedad
    public class SeleccionarProcesoNovedadRequest
    {
        /// <summary>
        /// Both selection codes are non-nullable decimals, so an omitted value arrives as 0.
        /// </summary>
        public decimal CodNovedad {  get; set; }
        public decimal CodProcesoNovedad {  get; set; }
    }

    //########### OPCIÓN 2 ##########//
    //Actualizar
    public class ActualizarProcesoNovedadRequest
    {
        /// <summary>
        /// The update identifies the process novelty and carries the new step state together with
        /// the entity code.
        /// </summary>
        public decimal CodProcesoNovedad {  get; set; }
        public decimal CodEstadoPaso {  get; set; }
        public decimal CodEntidad {  get; set; }
    }

    //Obtener una novedad para su gestión
    public class ProcesoNovedad_MFM
    {
        public decimal CODPROCESONOVEDAD { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        /// <summary>
        /// FECHA is non-nullable and reads DateTime.MinValue when it is never set.
        /// </summary>
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; } = null!;
        /// <summary>
        /// FECHAMODIFICACION is nullable, while USUARIOMODIFICACION is a non-nullable string that
        /// starts as null through null!.
        /// </summary>
        public DateTime? FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; } = null!;  
    }
}
