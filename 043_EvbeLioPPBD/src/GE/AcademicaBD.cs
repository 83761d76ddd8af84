using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// Estudios del empleado (Academica_TPP): el filtro que AcademicaFltUC pasa a FiltroEstandarUC y el borrado de un estudio.
    /// </summary>
    public class AcademicaBD : BaseBD
    {
        private IDbCommand dcDel;
        private IDbConnection cnBD;

        // Constructor
        public AcademicaBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcDel = Motor.CrearCommand(cnBD);
            dcDel.CommandText = "Delete from Academica_TPP where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") +
                " and Consecutivo=" + Motor.CrearParam(dcDel, "Consecutivo");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcDel.Dispose();
            }
            cnBD = null;
            dcDel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Solo el fragmento de condiciones, cada una empezando por " AND"; un valor vacio no filtra.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodTipoEstudio, object CodModalidadAcademica, object CodAreaConocimiento, object CodNivelEducacion, object Programa)
        {
            IDbCommand Comando;

            using (Comando = Motor.CrearCommand(cnBD))
            {
                if (CodEmpleado.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODEMPLEADO= "
                        + Motor.CrearParam(Comando, "CODEMPLEADO", CodEmpleado);

                if (CodTipoEstudio.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODTIPOESTUDIO= "
                        + Motor.CrearParam(Comando, "CODTIPOESTUDIO", CodTipoEstudio);

                if (CodModalidadAcademica.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODMODALIDADACADEMICA= "
                        + Motor.CrearParam(Comando, "CODMODALIDADACADEMICA", CodModalidadAcademica);

                if (CodAreaConocimiento.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODAREACONOCIMIENTO= "
                        + Motor.CrearParam(Comando, "CODAREACONOCIMIENTO", CodAreaConocimiento);

                if (CodNivelEducacion.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODNIVELEDUCACION= "
                        + Motor.CrearParam(Comando, "CODNIVELEDUCACION", CodNivelEducacion);

                if (Programa.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND UPPER(PROGRAMA) LIKE "
                        + Motor.CrearParam(Comando, "PROGRAMA", "%" + Programa.ToString().ToUpper() + "%");
            }

            return Comando;
        }

        public void Borrar(decimal CodEmpleado, decimal Consecutivo)
        {
            Motor.Seguridad.Permiso("Academica", "D");
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "Consecutivo", Consecutivo);
            Motor.EjecutarNoQuery(dcDel);
        }
    

        /// <summary>
        /// El estudio del empleado con ese consecutivo, o null si no existe.
        /// </summary>
        public Academica_MPP SeleccionarModelo(decimal CodEmpleado, decimal Consecutivo)
        {
            using (var contexto = new PPContexto(Motor))
            {
                return contexto.Academica_MPP.FirstOrDefault(x => x.CODEMPLEADO == CodEmpleado && x.CONSECUTIVO == Consecutivo);
            }
        }

        /// <summary>
        /// Inserta un estudio; los valores opcionales llegan como DBNull.Value.
        /// </summary>
        public void Insertar(decimal CodEmpleado, decimal Consecutivo, object FechaIni, decimal CodAreaConocimiento, string Programa, decimal CodInstitucion, string Institucion,
            object FechaFin, decimal Acreditado, string CodModalidadAcademica, object Intensidad, object CodMedidaTiempo, string CodTipoEstudio, object PeriodoAprobado,
            object TarjetaProfesional, object CodNivelEducacion, object ActaGrado, object FechaGrado, object Folio, object Libro)
        {
            Motor.Seguridad.Permiso("Academica", "I");
            using (IDbCommand dcIns = Motor.CrearCommand(cnBD))
            {
                dcIns.CommandText = "Insert into Academica_TPP (CodEmpleado, Consecutivo, FechaIni, CodAreaConocimiento, Programa, CodInstitucion, Institucion, FechaFin, Acreditado, "
                    + "CodModalidadAcademica, Intensidad, CodMedidaTiempo, CodTipoEstudio, PeriodoAprobado, TarjetaProfesional, CodNivelEducacion, ActaGrado, FechaGrado, Folio, Libro) Values("
                    + Motor.CrearParam(dcIns, "CodEmpleado", CodEmpleado) + "," + Motor.CrearParam(dcIns, "Consecutivo", Consecutivo) + ","
                    + Motor.CrearParam(dcIns, "FechaIni", FechaIni) + "," + Motor.CrearParam(dcIns, "CodAreaConocimiento", CodAreaConocimiento) + ","
                    + Motor.CrearParam(dcIns, "Programa", Programa) + "," + Motor.CrearParam(dcIns, "CodInstitucion", CodInstitucion) + ","
                    + Motor.CrearParam(dcIns, "Institucion", Institucion) + "," + Motor.CrearParam(dcIns, "FechaFin", FechaFin) + ","
                    + Motor.CrearParam(dcIns, "Acreditado", Acreditado) + "," + Motor.CrearParam(dcIns, "CodModalidadAcademica", CodModalidadAcademica) + ","
                    + Motor.CrearParam(dcIns, "Intensidad", Intensidad) + "," + Motor.CrearParam(dcIns, "CodMedidaTiempo", CodMedidaTiempo) + ","
                    + Motor.CrearParam(dcIns, "CodTipoEstudio", CodTipoEstudio) + "," + Motor.CrearParam(dcIns, "PeriodoAprobado", PeriodoAprobado) + ","
                    + Motor.CrearParam(dcIns, "TarjetaProfesional", TarjetaProfesional) + "," + Motor.CrearParam(dcIns, "CodNivelEducacion", CodNivelEducacion) + ","
                    + Motor.CrearParam(dcIns, "ActaGrado", ActaGrado) + "," + Motor.CrearParam(dcIns, "FechaGrado", FechaGrado) + ","
                    + Motor.CrearParam(dcIns, "Folio", Folio) + "," + Motor.CrearParam(dcIns, "Libro", Libro) + ")";
                Motor.EjecutarNoQuery(dcIns);
            }
            Motor.Auditoria.Pista("GE", "Academica", "I", "CodEmpleado=" + CodEmpleado.ToString() + " Consecutivo=" + Consecutivo.ToString());
        }
    }
}
