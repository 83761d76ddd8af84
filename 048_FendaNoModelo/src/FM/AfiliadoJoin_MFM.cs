/*
 * Extends the affiliate record with values read alongside it: text for document type, birth and
 * residence departments, CAUSARETIRO, work location, affiliation status, ALDIA and TRASLADO flags,
 * BASICO, and nested contributor and PENSIONADO objects.
 */
using FendaNo.Modelo.Particular.PE;
using System;

namespace FendaNo.Modelo.FM
{
    public partial class AfiliadoJoin_MFM : Afiliado_MFM
    {
     /// <summary>
     /// Non-nullable decimals such as CODEMPLEADO and BASICO read 0 when never set, not null.
     /// </summary>
     public decimal CODEMPLEADO { get; set; }
     public string TIPODOCUMENTO { get; set; }
     public decimal CODDEPARTAMENTONACIMIENTO { get; set; }
     public string DEPARTAMENTONACIMIENTO { get; set; }
     public decimal CODDEPARTAMENTORESIDENCIA { get; set; }
     public string DEPARTAMENTORESIDENCIA { get; set; }
     public string  CAUSARETIRO { get; set; }
     public DateTime? RETIROFECHA { get; set; }
     public string DEPARTAMENTOUBICACIONLABORAL { get; set; }
     public string MUNICIPIOUBICACIONLABORAL { get; set; }
     public DateTime? FECHAVINCULACIONCONELAPORTANTE { get; set; }
     public string ESTADOAFILIACION { get; set; }
     public string ALDIA { get; set; }
     public string CODIGOADMINISTRADORADESDEDONDESETRASLADA { get; set; }
     public string TRASLADO { get; set; }
     public DateTime? POSESIONFECHA { get; set; }
     public decimal BASICO { get; set; }
     /// <summary>
     /// Nested contributor of type EmpresaJoin; it stays null until assigned, so check it before
     /// reading its fields.
     /// </summary>
     public EmpresaJoin APORTANTE { get; set; }
     public PensionadoRUAF_MPE PENSIONADO { get; set; }
     

    }
   
}
