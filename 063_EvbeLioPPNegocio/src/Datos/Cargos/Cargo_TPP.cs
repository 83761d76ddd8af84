using System;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Cargo de la planta tal como lo lee CargoEmpresaSe (columnas en mayúscula de CARGO_TPP). Tabla CARGO_TPP; solo las columnas que CargoEmpresaSe lee.
    /// </summary>
    public class Cargo_TPP
    {
        public string CODCARGO { get; set; }
        public string ACTIVO { get; set; }
        public string CODCENTROCOSTO { get; set; }
        public string CODCLASIFICACIONMEDICA { get; set; }
        public string CODEDUCACION { get; set; }
        public string CODGRADO { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public string CODCARGOCLASE { get; set; }
        public string CODCARGOTIPO { get; set; }
        public string CODMOVILIZACION { get; set; }
        public string PERFILCARGO { get; set; }
        public string RUTAMANUAL { get; set; }
        public decimal? CODARBOLCATEGORIAFORMATO { get; set; }
    }
}
