using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Fila del filtro de novedades: la novedad con su último paso y estado.
    /// </summary>
    public class ProcesoNovedad
    {
        public decimal CODNOVEDAD { get; set; }

        public string TIPONOVEDAD { get; set; }

        public string PROCESOPASO { get; set; }

        public string ESTADONOVEDAD { get; set; }

        public DateTime? FECHASOLICITUD { get; set; }

        public DateTime? FECHA { get; set; }

        public string NUMERODOCUMENTO { get; set; }

        public string PARENTESCO { get; set; }

        public string NUEVONUMERODOCUMENTO { get; set; }

        public string CAMBIODOCUMENTO { get; set; }

        public DateTime? FECHARESPUESTA { get; set; }
    }
}
