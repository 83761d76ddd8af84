using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de REVERSOVINCULACION_TPP (PPContexto): reverso del retiro de una vinculacion, con los campos que ReversoRetiroVinculacionBD copia.
    /// </summary>
    public class ReversoVinculacion_MPP
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODMOTIVOACTUALIZACION { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
    }
}
