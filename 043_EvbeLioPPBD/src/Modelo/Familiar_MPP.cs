namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de FAMILIAR_TPP (PPContexto), llave CODEMPLEADO y CONSECUTIVO, con los campos que FamiliarBD lee.
    /// </summary>
    public class Familiar_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string NUMDOC { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public string BENEFICIOSPREPAGADA { get; set; }
    }
}
