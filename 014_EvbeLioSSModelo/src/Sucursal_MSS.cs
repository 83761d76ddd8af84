/*
 * Carries one row of the branch entity: its key, name, company, city, country and department
 * codes, and text fields for contact and postal data. The codes are non-nullable decimals, so each
 * one defaults to 0.
 */
namespace EvbeLio.SS.Modelo
{

    /// <summary>
    /// Clase que Transporta la información de la entidad Sucursal
    /// </summary>
    public class Sucursal_MSS
    {
        public decimal CODSUCURSAL { get; set; }
        public string SUCURSAL { get; set; }
        public decimal CODEMPRESA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public decimal CODPAIS { get; set; }
        public decimal CODDEPARTAMENTO { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string FAX { get; set; }
        public string ZONAPOSTAL { get; set; }
        public string AA { get; set; }
     
    }
}
