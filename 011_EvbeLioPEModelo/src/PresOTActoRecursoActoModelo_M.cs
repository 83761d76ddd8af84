using FendaNo.Modelo.PE;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo
{
	#region Acto y Recurso
	/// <summary>
	/// One step record in an act's flow. It points to both the act and the flow step it reached.
	/// </summary>
	public class PresOTActoDet_MPE {                        // Tabla: PRESOTACTODET   PAGADURIA-PRESTACION
		public decimal  CODPRESOTACTODET { get; set; }      // 0 - NOT NULL (Primary Key)
		public decimal  CODPRESOTACTO { get; set; }         // 1 - NOT NULL
		public decimal  CODPRESOTACTOFLUJO { get; set; }    // 2 - NOT NULL
		public string?  ESTADO { get; set; }                // 3 - NULL
		public string?  USUARIOASIGNADO { get; set; }       // 4 - NULL
		public DateTime? FECHA { get; set; }                // 5 - NULL
		public string?  USUARIO { get; set; }               // 6 - NULL
		public string?  OBSERVACIONES { get; set; }         // 7 - NULL

		// Pasos Aaltemistas (No puede avanzar si estos no han sido aprobados)
		public string?  UTILIZARAAALTER { get; set; }       // 8 - NULL     // Si se utilizaran  Alternancias
	}

	/// <summary>
	/// Header of a benefit with its act list. PresOTActoLista is null until filled.
	/// </summary>
	public class PresOTActo_M {
		public decimal CodPrestacion { get; set; }
		public decimal CodTipoPrestacion { get; set; }
		public string TipoPrestacion { get; set; }
		public decimal CodTipoTramite { get; set; }
		public string TipoTramite { get; set; }
		public string Empleado { get; set; }
		public List<PresOTActoItem_M> PresOTActoLista { get; set; }
	}

	/// <summary>
	/// The act row. The file name, original name, path and petition are all optional, so an act may
	/// have no document yet.
	/// </summary>
	public class PresOTActo_MPE {                           // Tabla: PRESOTACTO   PAGADURIA-PRESTACION
		public decimal  CODPRESOTACTO { get; set; }         // 0 - NOT NULL (Primary Key)
		public decimal  CODPRESTACION { get; set; }         // 1 - NOT NULL (Foreign Key)
		public decimal  CODPRESOTACTOFLUJO { get; set; }    // 2 - NOT NULL (Foreign Key)
		public decimal? CODPETICION { get; set; }           // 3 - NULL
		public string?     NOMBREARCHIVOORIGINAL { get; set; }  // 4 - NULL
		public string?     NOMBREARCHIVO { get; set; }          // 5 - NULL
		public string?     RUTA { get; set; }                   // 6 - NULL
	}

	/// <summary>
	/// View row for one act. Paso, EsPasoFinal and the Mostrar members are text flags, not
	/// booleans.
	/// </summary>
	public class PresOTActoItem_M {
		public decimal CodPresOTActo { get; set; }
		public PresOTActo_MPE PresOTActo { get; set; }
		public string Paso { get; set; }
		public string EsPasoFinal { get; set; }
		public string Estado { get; set; }
		public DateTime? FechaHoraAceptaTerminos { get; set; }
		public string EstadoAADet { get; set; }
		/// <summary>
		/// Defaults to the Pension folder name on every new item. Set it explicitly for acts stored
		/// elsewhere.
		/// </summary>
		public string Carpeta { get; set; } = PrestacionCarpetaEnum.Pension.Nombre;
		public string MostrarAprobarActo { get; set; }
		public string MostrarRecurso { get; set; }
		public string EstadoNotificacion { get; set; }
		public ActoNotificaPresOT_MPE ActoNotifPresOT { get; set; }
	}

	// Para Cancelar el acto - El acto se puede cancelar cuando : 
	//     - El paso sea Acto administrativo
	//     - El estado sea Por gestionar o Asignado al funcionario
	public class PresOTActoDet_M {
		// Encabezado
		public decimal CodPrestacion { get; set; }
		/// <summary>
		/// Header fields repeat the benefit data, so a caller can show the act without loading the
		/// benefit.
		/// </summary>
		public decimal CodPresOTActo { get; set; }
		public decimal CodTipoPrestacion { get; set; }
		public string TipoPrestacion { get; set; }
		public decimal CodTipoTramite { get; set; }
		public string TipoTramite { get; set; }
		public string Empleado { get; set; }

		// Tabla Peticion - Solo Archivo
		public PeticionArchivo_M PeticionArchivo { get; set; }

		// Tabla PresOTActoDet - Flujo Acto administrativo - Vigente
		public List<PresOTActoDetItem_M> PresOTActoDetLista { get; set; }
		/// <summary>
		/// The current step is separate from the history list and is not derived from it here.
		/// </summary>
		public PresOTActoDet_MPE PresOTActoDetActual { get; set; }
		public string UsuarioAsignado { get; set; }

		/// <summary>
		/// These flags default to false, so an action stays off unless the service sets it.
		/// </summary>
		public bool Guardar { get; set; }
		public bool AsignarAGalbedex { get; set; }
		public bool Firmar { get; set; }
		public bool Continuar { get; set; }
		public bool PuedeReiniciarPeticion { get; set; }
	}

	// Aceptar un acto administrativo
	public class PresOTActoEL_M {
		public decimal CodPrestacion { get; set; }
		public decimal CodTipoPrestacion { get; set; }
		public string Prestacion { get; set; }
		public string TipoPrestacion { get; set; }
		public decimal CodTipoTramite { get; set; }
		public string TipoTramite { get; set; }
		public string Empleado { get; set; }
		public List<PresOTActoItem_M> PresOTActoLista { get; set; }

		// Declaración del afiliado sobre aceptar terminos
		public string MostrarAceptaTerminos { get; set; }
	}

	// Historial del los flujos
	public class PresOTActoDetItem_M {
		/// <summary>
		/// History entry pairing a step record with its flow definition.
		/// </summary>
		public PresOTActoDet_MPE PresOTActoDet { get; set; }
		public PresOTActoFlujo_MPE PresOTActoFlujo { get; set; }
		public string Estado { get; set; }
	}
	#endregion Acto y Recurso

	#region Recurso
	/// <summary>
	/// Appeal view for one act. PresOTRecursoLista is null until filled.
	/// </summary>
	public class PresOTRecurso_M {
		public decimal CodPrestacion { get; set; }
		public decimal CodPresOTActo { get; set; }
		public string Prestacion { get; set; }
		public decimal CodTipoPrestacion { get; set; }
		public string TipoPrestacion { get; set; }
		public decimal CodTipoTramite { get; set; }
		public string TipoTramite { get; set; }
		public string Empleado { get; set; }
		public string Observaciones { get; set; }
		public List<PresOTRecurso_MPE> PresOTRecursoLista { get; set; }

	}

	/// <summary>
	/// Flow step parameter. ORDENPASO is the only required ordering value, and the flags are
	/// optional text.
	/// </summary>
	public class PresOTActoFlujo_MPE {          // Tabla: PRESOTACTOFLUJO  PAGADURIA-PARAMETRO
		public decimal  CODPRESOTACTOFLUJO { get; set; }    // 0 - NOT NULL (Primary Key)
		public string?  PASO { get; set; }                  // 1 - NULL
		public decimal  ORDENPASO { get; set; }             // 2 - NOT NULL
		public string?  ASIGNARASUSTANCIADOR { get; set; }  // 3 - NULL
		public string?  OBJETO { get; set; }                // 4 - NULL

		public string?  PASOFOMAG { get; set; }             // 5 - NULL
		public string?  PASOFIRMA { get; set; }             // 6 - NULL
		public string?     ESPASOFINAL { get; set; }            // 7 - NULL
	}
	#endregion Recurso
}
