/*
 * Same four fields as Usuario_MFM_TO, plus a decimal IDUSUARIO that defaults to 0 and an optional
 * FECHAAUTORIZACION.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class Usuario_MFM
    {
        public string USUARIO { get; set; }
        public string? INACTIVO { get; set; }
        public string? ESTADO { get; set; }
        public string? DESCRIPCIONUSUARIO { get; set; }
        public decimal IDUSUARIO { get; set; }
        public DateTime? FECHAAUTORIZACION { get; set; }
    }
}
