/*
 * Extends Empresa_MPE with text read alongside it: document type, city, department and
 * CLASEAPORTANTE; used as AfiliadoJoin_MFM.APORTANTE.
 */
using FendaNo.Modelo.Particular.PE;



namespace FendaNo.Modelo.FM
{
    public partial class EmpresaJoin : Empresa_MPE
    {

     public string TIPODOCUMENTO { get; set; }
     public string CIUDAD { get; set; }
     public decimal CODDEPARTAMENTO { get; set; }
     public string DEPARTAMENTO { get; set; }
    public string CLASEAPORTANTE { get; set; }
    }
}
