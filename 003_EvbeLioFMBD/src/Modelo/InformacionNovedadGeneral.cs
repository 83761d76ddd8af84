using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Información general de una novedad: tipo, fecha del último paso y estado.
    /// </summary>
    public class InformacionNovedadGeneral
    {
        public string TIPONOVEDAD { get; set; }

        public DateTime? FECHA { get; set; }

        public string ESTADONOVEDAD { get; set; }

        public DateTime? FECHARESPUESTA { get; set; }

        public decimal CODESTADONOVEDAD { get; set; }
    }
}
