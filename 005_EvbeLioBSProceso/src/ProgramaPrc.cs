/*
 * Forwards academic program filtering, insertion, update and deletion to ProgramaBD. The class
 * keeps no field. Each method creates a ProgramaBD from the base class's Motor, makes a single
 * call and passes its arguments through unchanged, so validation and storage rules live in
 * ProgramaBD.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;

namespace EvbeLio.BS.Proceso
{
    public class ProgramaPrc : BasePrc
    {
        public ProgramaPrc(Motor MotorBD) : base(MotorBD) { }

        /// <summary>
        /// The six filters go to ProgramaBD.CargarFiltro in this order, and the returned command
        /// has not yet been executed.
        /// </summary>
        public IDbCommand CargarFiltro(decimal CodInstitucion, decimal CodAreaConocimiento, decimal CodMedidaTiempo, string CodModalidadAcademica, string Programa, string Estado)
        {
            ProgramaBD bdPrograma = new ProgramaBD(Motor);
            IDbCommand Cmd = bdPrograma.CargarFiltro(CodInstitucion, CodAreaConocimiento, CodMedidaTiempo, CodModalidadAcademica, Programa, Estado);
            return Cmd;
        }

        /// <summary>
        /// CodIcfes and CodResponsable are typed as object, so a caller may pass a value other than
        /// a decimal, such as DBNull.Value; how it is stored is decided by ProgramaBD.
        /// </summary>
        public void Insertar(decimal CodPrograma, decimal CodInstitucion, decimal CodAreaConocimiento, decimal CodMedidaTiempo, string CodModalidadAcademica, string Programa, decimal NumeroNiveles, decimal Intensidad, string Acreditado, string ActualizaHojaVida, string Estado, object CodIcfes, object CodResponsable)
        {
            ProgramaBD bdPrograma = new ProgramaBD(Motor);
            bdPrograma.Insertar(CodPrograma, CodInstitucion, CodAreaConocimiento, CodMedidaTiempo, CodModalidadAcademica, Programa, NumeroNiveles, Intensidad, Acreditado, ActualizaHojaVida, Estado, CodIcfes, CodResponsable);
        }

        /// <summary>
        /// Takes the same thirteen parameters, in the same order, as Insertar, with CodPrograma as
        /// the key. Several neighbours share a type, such as NumeroNiveles and Intensidad, so keep
        /// the positions aligned with ProgramaBD.
        /// </summary>
        public void Actualizar(decimal CodPrograma, decimal CodInstitucion, decimal CodAreaConocimiento, decimal CodMedidaTiempo, string CodModalidadAcademica, string Programa, decimal NumeroNiveles, decimal Intensidad, string Acreditado, string ActualizaHojaVida, string Estado, object CodIcfes, object CodResponsable)
        {
            ProgramaBD bdPrograma = new ProgramaBD(Motor);
            bdPrograma.Actualizar(CodPrograma, CodInstitucion, CodAreaConocimiento, CodMedidaTiempo, CodModalidadAcademica, Programa, NumeroNiveles, Intensidad, Acreditado, ActualizaHojaVida, Estado, CodIcfes, CodResponsable);
        }

        public void Borrar(decimal CodPrograma)
        {
            ProgramaBD bdPrograma = new ProgramaBD(Motor);
            bdPrograma.Borrar(CodPrograma);
        }
    }
}
