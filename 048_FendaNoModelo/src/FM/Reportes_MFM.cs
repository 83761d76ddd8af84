using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo de la clase ReporteRUAF para reporte de novedades de tipo RUAF
	/// </summary>
	public class ReporteRUAF_MFM
	{
		/// <summary>
		/// Tipo de Identificación del Afiliado
		/// </summary>
		public string TipoIdentificacionAfiliado { get; set; }
		/// <summary>
		/// Número de Identificación del Afiliado
		/// </summary>
		public string NumeroIdentificacionAfiliado { get; set; }
		/// <summary>
		/// Código Sexo del Afiliado
		/// </summary>
		public string CodigoSexo { get; set; }
		/// <summary>
		/// Fecha Nacimiento del Afiliado
		/// </summary>
		public DateTime? FechaNacimientoAfiliado { get; set; }
		/// <summary>
		/// Primer Apellido del Afiliado
		/// </summary>
		public string PrimerApellidoAfiliado { get; set; }
		/// <summary>
		/// Segundo Apellido del Afiliado
		/// </summary>
		public string SegundoApellidoAfiliado { get; set; }
		/// <summary>
		/// Primer Nombre del Afiliado
		/// </summary>
		public string PrimerNombreAfiliado { get; set; }
		/// <summary>
		/// Segundo Nombre del Afiliado
		/// </summary>
		public string SegundoNombreAfiliado { get; set; }
		/// <summary>
		/// Codigo Departamento Residencia del Afiliado
		/// </summary>
		public string CodigoDepartamentoResidencia { get; set; }
		/// <summary>
		/// Codigo Municipio Residencia del Afiliado
		/// </summary>
		public string CodigoMunicipioResidencia { get; set; }
		/// <summary>
		/// Fecha Afiliación Entidad del Afiliado
		/// </summary>
		public DateTime? FechaAfiliacionEntidad { get; set; }
		/// <summary>
		/// Kept as text, not bool, so the value goes into the report exactly as set. No format is
		/// enforced here.
		/// </summary>
		public string AfiliacionSubsidiada { get; set; }
		/// <summary>
		/// Codigo Entidad de la Entidad Administradora del Afiliado
		/// </summary>
		public string CodigoEntidad { get; set; }
		/// <summary>
		/// Nombre de la Entidad Administradora del Afiliado
		/// </summary>
		public string NombreEntidad { get; set; }
		/// <summary>
		/// Code and state are plain strings, and the model checks no allowed values.
		/// </summary>
		public string CodigoTipoCotizante { get; set; }
		public string EstadoAfiliacion { get; set; }
		/// <summary>
		/// Tipo Identificación del Aportante
		/// </summary>
		public string TipoIdentificacionAportante { get; set; }
		/// <summary>
		/// Número de Identificación del Aportante
		/// </summary>
		public string NumeroIdentificacionAportante { get; set; }
		/// <summary>
		/// Número Digito Verificación del Aportante
		/// </summary>
		public string DigitoVerificacionAportante { get; set; }
		/// <summary>
		/// Fecha Vinculación del Aportante
		/// </summary>
		public DateTime? FechaVinculacionAportante { get; set; }
		/// <summary>
		/// These four flags are strings like AfiliacionSubsidiada, so whoever fills them decides
		/// the format that reaches the report.
		/// </summary>
		public string AportanteActivo { get; set; }
		public string DatosBasicosCertificados { get; set; }
		public string AportanteSeEncuentraAlDia { get; set; }
		public string TipoAfiliado { get; set; }
		/// <summary>
		/// Codigo Departamento Ubicación Laboral del Aportante
		/// </summary>
		public string CodigoDepartamentoUbicacionLaboral { get; set; }
		/// <summary>
		/// Codigo Municipio Ubicación Laboral del Aportante
		/// </summary>
		public string CodigoMunicipioUbicacionLaboral { get; set; }
	}

	/// <summary>
	/// Modelo de la clase ReporteRUAFAnexo2_MFM para reporte de novedades de actualizacion de información de paga
	/// </summary>
	public class ReporteRUAFAnexo2_MFM
	{
		/// <summary>
		/// Tipo de Identificación del Afiliado
		/// </summary>
		public string TipoIdentificacionAfiliado { get; set; }
		/// <summary>
		/// Número de Identificación del Afiliado
		/// </summary>
		public string NumeroIdentificacionAfiliado { get; set; }
		/// <summary>
		/// Código Sexo del Afiliado
		/// </summary>
		public string CodigoSexo { get; set; }
		/// <summary>
		/// Fecha Nacimiento del Afiliado
		/// </summary>
		public DateTime? FechaNacimientoAfiliado { get; set; }
		/// <summary>
		/// Primer Apellido del Afiliado
		/// </summary>
		public string PrimerApellidoAfiliado { get; set; }
		/// <summary>
		/// Segundo Apellido del Afiliado
		/// </summary>
		public string SegundoApellidoAfiliado { get; set; }
		/// <summary>
		/// Primer Nombre del Afiliado
		/// </summary>
		public string PrimerNombreAfiliado { get; set; }
		/// <summary>
		/// Segundo Nombre del Afiliado
		/// </summary>
		public string SegundoNombreAfiliado { get; set; }
		/// <summary>
		/// Codigo Departamento Residencia del Afiliado
		/// </summary>
		public string CodigoDepartamentoResidencia { get; set; }
		/// <summary>
		/// Codigo Municipio Residencia del Afiliado
		/// </summary>
		public string CodigoMunicipioResidencia { get; set; }
		/// <summary>
		/// Fecha Afiliación Entidad del Afiliado
		/// </summary>
		public DateTime? FechaAfiliacionEntidad { get; set; }
		/// <summary>
		/// Codigo Entidad de la Entidad Administradora del Afiliado
		/// </summary>
		public string CodigoEntidad { get; set; }
		/// <summary>
		/// Nombre de la Entidad Administradora del Afiliado
		/// </summary>
		public string NombreEntidad { get; set; }
		/// <summary>
		/// Same fields as ReporteRUAF_MFM minus AfiliacionSubsidiada, CodigoTipoCotizante,
		/// AportanteActivo and AportanteSeEncuentraAlDia, and in a different order. Map between the
		/// two classes by name, not by position.
		/// </summary>
		public string TipoAfiliado { get; set; }
		/// <summary>
		/// Codigo Departamento Ubicación Laboral del Aportante
		/// </summary>
		public string CodigoDepartamentoUbicacionLaboral { get; set; }
		/// <summary>
		/// Codigo Municipio Ubicación Laboral del Aportante
		/// </summary>
		public string CodigoMunicipioUbicacionLaboral { get; set; }
		/// <summary>
		/// Here EstadoAfiliacion follows the labor-location fields. In ReporteRUAF_MFM it comes
		/// right after CodigoTipoCotizante.
		/// </summary>
		public string EstadoAfiliacion { get; set; }
		/// <summary>
		/// Tipo Identificación del Aportante
		/// </summary>
		public string TipoIdentificacionAportante { get; set; }
		/// <summary>
		/// Número de Identificación del Aportante
		/// </summary>
		public string NumeroIdentificacionAportante { get; set; }
		/// <summary>
		/// Número Digito Verificación del Aportante
		/// </summary>
		public string DigitoVerificacionAportante { get; set; }
		/// <summary>
		/// Fecha Vinculación del Aportante
		/// </summary>
		public DateTime? FechaVinculacionAportante { get; set; }
		/// <summary>
		/// This is the last field here. In ReporteRUAF_MFM it sits between AportanteActivo and
		/// AportanteSeEncuentraAlDia.
		/// </summary>
		public string DatosBasicosCertificados { get; set; }
	}

	/// <summary>
	/// Modelo de la clase ReporteRUAF para reporte de novedades de pensionados
	/// </summary>
	public class ReporteRUAFAnexo4_MFM
	{
		/// <summary>
		/// Tipo de Identificación del causante
		/// </summary>
		public string TipoIdentificacionCausantePension { get; set; }
		/// <summary>
		/// Número de Identificación del causante
		/// </summary>
		public string NumeroIdentificacionCausantePension { get; set; }
		/// <summary>
		/// Tipo de Identificación de la persona pensionada
		/// </summary>
		public string TipoIdentificacionPersonaPensionada { get; set; }
		/// <summary>
		/// Número de Identificación de la persona pensionada
		/// </summary>
		public string NumeroIdentificacionPersonaPensionada { get; set; }
		/// <summary>
		/// Primer Apellido de la persona pensionada
		/// </summary>
		public string PrimerApellidoPersonaPensionada { get; set; }
		/// <summary>
		/// Segundo Apellido de la persona pensionada
		/// </summary>
		public string SegundoApellidoPersonaPensionada { get; set; }
		/// <summary>
		/// Primer Nombre de la persona pensionada
		/// </summary>
		public string PrimerNombrePersonaPensionada { get; set; }
		/// <summary>
		/// Segundo Nombre de la persona pensionada
		/// </summary>
		public string SegundoNombrePersonaPensionada { get; set; }
		/// <summary>
		/// Código del Sexo de la persona pensionada
		/// </summary>
		public string CodigoSexoPersonaPensionada { get; set; }
		/// <summary>
		/// Fecha Nacimiento del Afiliado o de la persona pensionada
		/// </summary>
		public DateTime? FechaNacimientoPersonaPensionada { get; set; }
		/// <summary>
		/// Código Departamento de Residencia de la persona pensionada
		/// </summary>
		public string CodigoDepartamentoPersonaPensionada { get; set; }
		/// <summary>
		/// Código Municipio Residencia de la persona pensionada
		/// </summary>
		public string CodigoMunicipioPersonaPensionada { get; set; }
		/// <summary>
		/// Número de Identificación de Entidad reconoció la pensión
		/// </summary>
		public string NumeroIdentificacionEntidadReconocioPension { get; set; }
		/// <summary>
		/// Tipo de Pensión
		/// </summary>
		public string CodigoTipoPension { get; set; }
		/// <summary>
		/// Tipo Pensionado
		/// </summary>
		public string TipoPensionado { get; set; }
		/// <summary>
		/// Modalidad pensión
		/// </summary>
		public string ModalidadPension { get; set; }
		/// <summary>
		/// Pensión Compartida
		/// </summary>
		public string PensionCompartida { get; set; }
		/// <summary>
		/// Número de Resolución, Acto o Nomina del reconocimiento pensión
		/// </summary>
		public string NumeroResolucionActoReconocimientoPension { get; set; }
		/// <summary>
		/// Fecha Resolución, Acto o Nomina del reconocimiento pensión
		/// </summary>
		public DateTime? FechaResolucionActoReconocimientoPension { get; set; }
		/// <summary>
		/// Estado pensión
		/// </summary>
		public string EstadoPension { get; set; }
		/// <summary>
		/// Número de Identificación de Entidad pagadora de la pensión
		/// </summary>
		public string NumeroIdentificacionEntidadPagadoraPension { get; set; }
		/// <summary>
		/// Identificador Único Pensión
		/// </summary>
		public string IdentificadorUnicoPension { get; set; }
		/// <summary>
		/// Fecha Inicial Pago Pensión
		/// </summary>
		public DateTime? FechaInicialPagoPension { get; set; }
	}

	/// <summary>
	/// Modelo de la clase ArchivoPNPA para reporte de novedades
	/// </summary>
	public class ArchivoPNPA
	{
		/// <summary>
		/// Starts empty, not null, so a file with no updates still holds a list. It takes only
		/// ReporteRUAF_MFM rows, not the Anexo2 or Anexo4 shapes.
		/// </summary>
		public List<ReporteRUAF_MFM> NovedadesActualizacion { get; set; } = new List<ReporteRUAF_MFM>();
	}
}
