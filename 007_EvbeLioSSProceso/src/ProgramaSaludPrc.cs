/*
 * Gives a filtered query over health programs by creating a ProgramaSaludBD with the inherited
 * Motor for each call. The program, modality and state filters are passed through unchanged, and
 * the resulting IDbCommand is returned.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;

namespace EvbeLio.SS.Proceso
{
    public class ProgramaSaludPrc : BasePrc
    {

        //Constructor del Proceso, igual para todo el mundo
        public ProgramaSaludPrc(Motor MotorPrc) : base(MotorPrc) { }

        //Consultar con Filtro..
        public IDbCommand CargarFiltro(object ProgramaSalud, object Modalidad, object Estado)
        {
            ProgramaSaludBD BD = new ProgramaSaludBD(this.Motor);
            return BD.CargarFiltro(ProgramaSalud, Modalidad, Estado);
        }


    }

}
