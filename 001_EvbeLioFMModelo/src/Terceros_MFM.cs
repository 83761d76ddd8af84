using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="Terceros_MFM"/>.
    /// </summary>
    public class Terceros_MFM
    {
        /// <summary>
        /// Obtiene o define el código.
        /// </summary>
        public decimal CODTERCERO { get; set; }

        /// <summary>
        /// Obtiene o define el tercero.
        /// </summary>
        public string TERCERO { get; set; }

        /// <summary>
        /// Obtiene o define el nit.
        /// </summary>
        public decimal? NIT { get; set; }

        /// <summary>
        /// Obtiene o define el  DV.
        /// </summary>
        public decimal? DV { get; set; }

        /// <summary>
        /// Obtiene o define el tipo.
        /// </summary>
        public string TIPO { get; set; }

        /// <summary>
        /// Obtiene o define el publica.
        /// </summary>
        public string PUBLICA { get; set; }

        /// <summary>
        /// Obtiene o define el ciudad .
        /// </summary>
        public decimal CODCIUDAD { get; set; }

        /// <summary>
        /// Obtiene o define el DIRECCION.
        /// </summary>
        public string DIRECCION { get; set; }

        /// <summary>
        /// Obtiene o define el TELEFONO.
        /// </summary>
        public string TELEFONO { get; set; }

        /// <summary>
        /// Obtiene o el FAX.
        /// </summary>
        public string FAX { get; set; }

        /// <summary>
        /// Obtiene o define el código alterno.
        /// </summary>
        public string CODALTERNO { get; set; }

        /// <summary>
        /// Obtiene o el terceroSigla.
        /// </summary>
        public string TERCEROSIGLA { get; set; }

        /// <summary>
        /// Obtiene o define el esFondo.
        /// </summary>
        public string ESFONDO { get; set; }

        /// <summary>
        /// Obtiene o define el esJuzgado.
        /// </summary>
        public string ESJUZGADO { get; set; }

        /// <summary>
        /// Obtiene o define el esOtro.
        /// </summary>
        public string ESOTRO { get; set; }

        /// <summary>
        /// Obtiene o define el código del banco.
        /// </summary>
        public decimal? CODBANCO { get; set; }

        /// <summary>
        /// Obtiene o define el numCuenta.
        /// </summary>
        public string NUMCUENTA { get; set; }

        /// <summary>
        /// Obtiene o define el cuentaTipo.
        /// </summary>
        public string CUENTATIPO { get; set; }

        /// <summary>
        /// Obtiene o define el TIPODOCUMENTO.
        /// </summary>
        public decimal? TIPODOCUMENTO { get; set; }

        /// <summary>
        /// Obtiene o define el tipoPersona.
        /// </summary>
        public decimal? TIPOPERSONA { get; set; }

        /// <summary>
        /// Obtiene o define el PRIMERNOMBRE.
        /// </summary>
        public string PRIMERNOMBRE { get; set; }

        /// <summary>
        /// Obtiene o define el SEGUNDONOMBRE.
        /// </summary>
        public string SEGUNDONOMBRE { get; set; }

        /// <summary>
        /// Obtiene o define el PRIMERAPELLIDO.
        /// </summary>
        public string PRIMERAPELLIDO { get; set; }

        /// <summary>
        /// Obtiene o el SEGUNDOAPELLIDO.
        /// </summary>
        public string SEGUNDOAPELLIDO { get; set; }

        /// <summary>
        /// Obtiene o define el código del país.
        /// </summary>
        public decimal? CODPAIS { get; set; }

        /// <summary>
        /// Obtiene o define el código de la ciudad del teléfono.
        /// </summary>
        public decimal? CODCIUDADTELEFONO { get; set; }

        /// <summary>
        /// Obtiene o define el celular.
        /// </summary>
        public decimal? CELULAR { get; set; }

        /// <summary>
        /// Obtiene o define el EMAIL.
        /// </summary>
        public string EMAIL { get; set; }

        /// <summary>
        /// Obtiene o define el código de la actividad.
        /// </summary>
        public string CODACTIVIDAD { get; set; }

        /// <summary>
        /// Obtiene o define el uduario.
        /// </summary>
        public string USUARIO { get; set; }

        /// <summary>
        /// Obtiene o define la fechaCreación.
        /// </summary>
        public DateTime? FECHACREACION { get; set; }

        /// <summary>
        /// Obtiene o define la fechaModificación.
        /// </summary>
        public DateTime? FECHAMODIFICACION { get; set; }

        /// <summary>
        /// Obtiene o define el código de la dirección.
        /// </summary>
        public string CODDIRECCION { get; set; }

        /// <summary>
        /// Obtiene o define el código designación juzgado.
        /// </summary>
        public string CODDESIGNACIONJUZGADO { get; set; }

        /// <summary>
        /// Obtiene o define el código de la sala especialidad.
        /// </summary>
        public string CODSALAESPECIALIDAD { get; set; }
    }
}
