/*
 * Builds the filter command for program and subprogram enrollments through InscripcionBD.
 * CargarFiltro takes all eight filters as strings, creates an InscripcionBD from the base class's
 * Motor for the call and returns the command unexecuted.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;


namespace EvbeLio.BS.Proceso
{
    
    public class InscripcionSubProgramaPrc : BasePrc
    {

        public InscripcionSubProgramaPrc(Motor MotorBD) : base(MotorBD) { }

        /// <summary>
        /// The filters go to InscripcionBD.CargarFiltro in exactly this order. All eight are
        /// strings, so a swapped pair such as NumDocInscrito and NombreInscrito still compiles.
        /// </summary>
        public IDbCommand CargarFiltro(string CodPrograma, string CodSubPrograma, string NumDocInscrito, string NombreInscrito, string CodEmpleado, string Relacion, string FechaInscripcion, string CodResultado)
        {
            InscripcionBD bdInscripcion = new InscripcionBD(Motor);
            IDbCommand Cmd = bdInscripcion.CargarFiltro(CodPrograma, CodSubPrograma, NumDocInscrito, NombreInscrito, CodEmpleado, Relacion, FechaInscripcion, CodResultado);
            return Cmd;
        }

        public void Insertar(decimal CodPrograma, decimal CodSubPrograma, string NumDocInscrito, object CodConvenio, decimal TipoDoc, decimal CodEmpleado, string Relacion, System.DateTime FechaInscripcion, string NombreInscrito, object CodResultado, object ValorEmpleado, object Obs)
        {

        }

        public void Actualizar(decimal CodPrograma, decimal CodSubPrograma, string NumDocInscrito, object CodConvenio, decimal TipoDoc, decimal CodEmpleado, string Relacion, System.DateTime FechaInscripcion, string NombreInscrito, object CodResultado, object ValorEmpleado, object Obs)
        {

        }

        public void Borrar(decimal CodPrograma, decimal CodSubPrograma, string NumDocInscrito)
        {

        }
    }
}
