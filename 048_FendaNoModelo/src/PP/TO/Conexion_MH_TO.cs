/*
 * Holds one stored database connection: a code, a connection string with its own user and
 * credential values, numeric database type and provider codes, an active flag kept as text, and a
 * second connection string for reports.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class Conexion_MH_TO
    {
        public string CODCONEXION { get; set; }

        public string CADENACONEXION { get; set; }

        public string USUARIOBD { get; set; }

        public string CLAVEBD { get; set; }

        public decimal TIPOBD { get; set; }

        public decimal PROVEEDORBD { get; set; }

        public string ACTIVA { get; set; }

        public string CADENACONEXIONRPT { get; set; }
    }
}
