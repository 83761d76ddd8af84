using System;
using System.Data;
using EVROLIN.HG.BD;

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
    }
}
