/*
 * Configures LsSel over Archivo_TH aliased A, using CodArchivo and ArchivoNombre, and restricts it
 * to rows whose Usuario equals the current database user.
 */
using EvbeLio.PP.BD;

namespace EVROLIN.HG.BD
{
    public class ArchivoLsSel : LsSel
    {
        public ArchivoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Archivo_TH A", "A.CodArchivo", "A.ArchivoNombre", false)
        {
            this.Condicion = "Usuario=" + this.Motor.Sql.Cadena(this.Motor.Certificado.UsuarioBD.ToString());

            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
