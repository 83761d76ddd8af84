/*
 * Holds one company record's identity, contact and location fields with no behaviour.
 */
namespace EvbeLio.CL.Modelo
{
    public class Empresa_MPP
    {
        #region atributos
        public decimal CODEMPRESA { get; set; }
        public string EMPRESA { get; set; }
        public string NITEMPRESA { get; set; }
        /// <summary>
        /// Stored as text, so any leading zeros are kept as written.
        /// </summary>
        public string DIGITOVERIFICACION { get; set; }
        public decimal CODPAIS { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string FAX { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string NUMEROPATRONALISS { get; set; }
        /// <summary>
        /// The only nullable member; the other decimals read 0 when unset.
        /// </summary>
        public decimal? LOGO { get; set; }
        public string ORDENTERRITORIAL { get; set; }
        public decimal CODTERCERO { get; set; }
        public string URL { get; set; }
        public string CODACTIVIDAD { get; set; }
        #endregion
    }
}
