/*
 * Per-user record count for an alert with its update time.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public partial class AlertaUsuario_MFM
    {
        public decimal CODALERTA { get; set; }
        public string USUARIO { get; set; }
        public decimal CANTIDADREGISTROS { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime FECHAACTUALIZACION { get; set; }
    }
}
