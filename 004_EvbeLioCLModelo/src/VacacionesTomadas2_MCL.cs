using System;

namespace EvbeLio.CL.Modelo
{
   /// <summary>
   /// Several facts are held in two shapes, for example PERIODO with PERIODOC and PERIODOCAUSADO,
   /// or FECHAINIDERECHO with VACACIONESDERECHOINI. Nothing here keeps each pair in step.
   /// Non-nullable dates read as DateTime.MinValue when unset.
   /// </summary>
   public class VacacionesTomadas2_MCL
    {
        /// <summary>
        /// Código del obrero
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        /// <summary>
        /// Nombre del empleado
        /// </summary>
        public string EMPLEADO { get; set; }

        /// <summary>
        /// Número de vinculación
        /// </summary>
        public decimal NUMVINCULACION { get; set; }

        /// <summary>
        /// Nombre de la vinculación
        /// </summary>
        public string VINCULACION { get; set; }

        /// <summary>
        /// número de proceso
        /// </summary>
        public decimal PROCESO { get; set; }

       
        /// <summary>
        /// Status is text and is not validated here.
        /// </summary>
        public string ESTADO { get; set; }

        /// <summary>
        /// Fecha de liquidación
        /// </summary>
        public DateTime FECHALIQUIDACION { get; set; }

        /// <summary>
        /// Fecha inicial de vacaciones
        /// </summary>
        public DateTime FECHAINI { get; set; }

        /// <summary>
        /// Fecha final de las vacaciones
        /// </summary>
        public DateTime FECHAFIN { get; set; }

        /// <summary>
        /// Fecha inicial de causado
        /// </summary>
        public DateTime VACACIONESDERECHOINI { get; set; }

        /// <summary>
        /// Fecha de finalización de vacaciones
        /// </summary>
        public DateTime? VACACIONESDERECHOFIN { get; set; }

        /// <summary>
        /// Required date; an unset value reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime FECHARETORNO { get; set; }

        /// <summary>
        /// Type is held as plain text.
        /// </summary>
        public string TIPO { get; set; }

        /// <summary>
        /// Código del acto administrativo
        /// </summary>
        public decimal? CODACTOADMINISTRATIVO { get; set; }

        /// <summary>
        /// Acto administrativo número
        /// </summary>
        public string ACTOADMINISTRATIVO { get; set; }

         /// <summary>
        /// Fecha del acto administrativo
        /// </summary>
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }

      
        /// <summary>
        /// Separate from ACTOADMINISTRATIVO and ACTOADVO. All three are independent text and may
        /// differ.
        /// </summary>
        public string ACTOADMINISTRATIVONUMERO { get; set; }

        /// <summary>
        /// Fecha inicial del disfrute
        /// </summary>
        public DateTime  FECHAINIDISFRUTE { get; set; }

        /// <summary>
        /// Fecha final del disfrute
        /// </summary>
        public DateTime FECHAFINDISFRUTE { get; set; }

        /// <summary>
        /// Periodo dell disfrute
        /// </summary>
        public string PERIODODISFRUTE { get; set; }

        /// <summary>
        /// Periodo de la vacación tomada concatenado
        /// </summary>
        public string PERIODOD { get; set; }

        /// <summary>
        /// Código del acto administrativo 
        /// </summary>
        public string ACTOADVO { get; set; }

       
        /// <summary>
        /// Periodo del causado
        /// </summary>
        public  decimal PERIODO { get; set; }
        
       
        /// <summary>
        /// Días totales 
        /// </summary>
        public decimal  DIASTOTALES  { get; set; }


        /// <summary>
        /// Días
        /// </summary>
        public decimal  DIAS { get; set; }

        /// <summary>
        /// Días de tiempo
        /// </summary>
        public decimal? DIASTIEMPO { get; set; }

        /// <summary>
        /// Días de dinero
        /// </summary>
        public decimal? DIASDINERO { get; set; }

        /// <summary>
        /// Fecha de inicio del causado
        /// </summary>
        public DateTime FECHAINIDERECHO { get; set; }

        /// <summary>
        /// Fecha final del causado
        /// </summary>
        public DateTime? FECHAFINDERECHO { get; set; }

        /// <summary>
        /// Período del causado
        /// </summary>
        public string PERIODOCAUSADO { get; set; }

        /// <summary>
        /// Período en formato 2010-2011
        /// </summary>
        public string PERIODOC { get; set; }

    }
}
