using VinculacionDet_MTPP = EvbeLio.PP.Modelo.VinculacionDet_MPP;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;
using PensionSustitucion = FendaNo.Modelo.PE.TO.PensionSustitucion_TO;
using HistoriaSalarial_MPE = FendaNo.Modelo.Particular.PE.HistoriaSalarial_MPE;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo;

/// <summary>
/// Query input for the pensioner actions. Only some members apply to each query, as the member
/// notes say.
/// </summary>
public class AccionEsquemaPensionados_M {
	public decimal CodEmpleado { get; set; }
	public decimal CodTipoDocumento { get; set; }
	public string NumeroDocumento { get; set; }
	/// <summary>
	/// Fecha, FechaDesde and FechaHasta are non-nullable. An unset range reads as DateTime.MinValue
	/// rather than null.
	/// </summary>
	public DateTime Fecha { get; set; }

	/// <summary>
	/// Not initialized here, so it is null unless the caller supplies it.
	/// </summary>
	public List<decimal> TipoPrestacionLista { get; set; }
	public decimal NumvinculacionRef { get; set; }
	public decimal CodTipoPrestacion { get; set; }          // Se usa en la ConsultarPensionado
	public string NumeroRadicado { get; set; }              // Se usa en la ConsultarPensionado
	public decimal CodPrestacion { get; set; }              // Se usa en la ConsultarPensionado
	public decimal CodEntidad { get; set; }                 // Se usa en la ConsultarCotizaciones
	public DateTime FechaDesde { get; set; }                // Se usa en la ConsultarPensionado
	public DateTime FechaHasta { get; set; }                // Se usa en la ConsultarPensionado
}
/// <summary>
/// Result of a pensioner action. Every reference member stays null unless the action that ran fills
/// it.
/// </summary>
public class AccionEsquemaPensionadosResult {
	public decimal? Basico { get; set; }

	/// <summary>
	/// Basico and CodPensionTipo are nullable, so null means not loaded, not zero.
	/// </summary>
	public decimal? CodPensionTipo { get; set; }

	public List<PensionSustitucion> PensionSustitucionLista { get; set; }

	/// <summary>
	/// The single and list forms are separate members and are not kept in sync.
	/// </summary>
	public PensionadoOTDatos PensionadoOTDatos { get; set; }
	public List<PensionadoOTDatos> ListaPensionadoOTDatos { get; set; }

	// Cuando es pensionado sustituto mensual e invalidez mensual
	public List<PensionMesadaHerederos> PensionesMesadaHerederos { get; set; }

	// Se separo el PensionReconocida del PensionadoOTDatos por los Unions
	public PensionReconocidaPensionado PensionReconocidaDatos { get; set; }
	public List<PensionadoInfo_M> PensionadoInfoLista { get; set; }

	// etiqueta 05-0004
	// Esto se llena cuando :
	// Cuando el pensionado es de Armada y trabaja en Galbedex - Se reemplaza la Fecha ingreso Armada por la fecha de ingreso en Galbedex
	// Cuando el pensionado es Funcionario Galbedex que se encuentra laborando o no - Se reemplaza la Fecha de ingreso por la fecha de reconocimiento como Pensionado.
	public PensionadoInfo_M PensionadoInfo { get; set; }

	/**********************************************************************/
	// Se utiliza este servicio para la funcionalidad de Armada Laboral
	public List<HistoriaSalarial_MPE> HistoriaSalarial { get; set; }
	public PensionadoPlanta_M DatosPensionadoPlanta { get; set; }
	/**********************************************************************/
	/// <summary>
	/// accion=4 y 5
	/// </summary>
	public bool ExisteEnPensionadoConPension { get; set; }
	/// <summary>
	/// accion=4 y 5
	/// </summary>
	public bool EstaActivoEnSecretaria { get; set; }
	public Vinculacion_MPP Vinculacion { get; set; }
}
/// <summary>
/// One pensioner link row with its employee, benefit type and link state.
/// </summary>
public class PensionadoInfo_M {
	public string TipoDocumento { get; set; }
	public string NumDocumento { get; set; }
	public decimal NumVinculacion { get; set; }
	public decimal CodEmpleado { get; set; }

	/// <summary>
	/// Clasificacion de la prestacion
	/// </summary>
	public decimal CodTipoPrestacion { get; set; }

	/// <summary>
	/// Clasificacion de la prestacion
	/// </summary>
	public string TipoPrestacion { get; set; }

	/// <summary>
	/// Ignorar la fecha si es menor a: 2007-07-26
	/// </summary>
	public DateTime FechaIngresoEmpresa { get; set; }
	/// <summary>
	/// FechaIngresoEmpresa is non-nullable, so an ignored date still carries a value that callers
	/// must filter.
	/// </summary>
	public decimal CodVinculacionEstado { get; set; }

	/// <summary>
	/// Activo, Terminada, Retirado O Trasladado
	/// </summary>
	public string VinculacionEstado { get; set; }
	public decimal CodPrestacion { get; set; }
	public string NombreCompleto { get; set; }
}
/// <summary>
/// Employee header with all of its links. Each link pairs a Vinculacion_MPP with its detail rows.
/// </summary>
public class PensionadoPlanta_M{    // De Galbedex
    public decimal CodEmpleado { get; set; }
    public string NombreEmpleado { get; set; }
    public decimal CodTipoDocumento { get; set; }
    public string NumeroDocumento { get; set; }
    public List<PensionadoVinculacion_M> PensionadoVinculacion { get; set; }
}
/// <summary>
/// VinculacionDet may be null or empty for a link with no detail rows.
/// </summary>
public class PensionadoVinculacion_M {
	public Vinculacion_MPP Vinculacion { get; set; }
	public List<VinculacionDet_MTPP> VinculacionDet { get; set; }
}
