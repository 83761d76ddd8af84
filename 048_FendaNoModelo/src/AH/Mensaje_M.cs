/*
 * A user message with a title, text and a type string; the four lowercase constants match the
 * names of EnumTipoMensaje, while EnumModoMensaje lists five operation modes.
 */
namespace FendaNo.Modelo.AH
{
    public enum EnumTipoMensaje
    {
        Success,
        Info,
        Warning,
        Error
    }

    public enum EnumModoMensaje
    {
        Insertar,
        Actualizar,
        Consultar,
        SinResultados,
        EnMemoria
    }

    public class Mensaje_M
    {
        /// <summary>
        /// TipoMensaje is a plain string, so nothing checks it against these values.
        /// </summary>
        public const string SUCCESS = "success";
        public const string INFO = "info";
        public const string WARNING = "warning";
        public const string ERROR = "error";

        public string Titulo { get; set; }
        public string Mensaje { get; set; }
        public string TipoMensaje { get; set; }

        public Mensaje_M()
        {

        }

        public Mensaje_M(string titulo, string mensaje, string tipoMensaje)
        {
            this.Titulo = titulo;
            this.Mensaje = mensaje;
            this.TipoMensaje = tipoMensaje;
        }
    }
}
