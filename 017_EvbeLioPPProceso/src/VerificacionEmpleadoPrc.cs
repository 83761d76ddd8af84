/*
 * Employee-verification process layer: each method builds a VerificacionEmpleadoBD on the
 * inherited Motor and delegates the call to it.
 */
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.PP.Proceso
{
    public class VerificacionEmpleadoPrc : BasePrc
    {
        public VerificacionEmpleadoPrc(Motor MotorBD)
            : base(MotorBD)
        {
        }

        public IDbCommand CargarFiltro(object CodEmpleado, object CodVerificacionTipo, object CodVerificacionValor)
        {
            VerificacionEmpleadoBD BD = new VerificacionEmpleadoBD(Motor);
            // The caller gets back an IDbCommand to run itself, not query results.
            return BD.CargarFiltro(CodEmpleado, CodVerificacionTipo, CodVerificacionValor);
        }

        public void Eliminar(decimal CodEmpleado, decimal CodVerificacionTipo)
        {
            // The using block disposes the BD object once Borrar returns or throws.
            using (VerificacionEmpleadoBD BD = new VerificacionEmpleadoBD(Motor))
            {
                BD.Borrar(CodEmpleado, CodVerificacionTipo);
            }
        }
    }
}
