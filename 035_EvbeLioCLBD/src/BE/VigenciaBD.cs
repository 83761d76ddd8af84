/*
 * Loads one benefits validity period, looked up by its code, into a VigenciaDs that this object
 * owns. TablaVigencia exposes that same table, so each Seleccionar call replaces the rows callers
 * see through it.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.BE.BD
{
    /// <summary>
    /// Vigencias de beneficios (Vigencia_TBE): lee una vigencia por su codigo.
    /// </summary>
    public class VigenciaBD : BaseBD
    {
        private VigenciaDs dsVigencia = new VigenciaDs();

        public VigenciaBD(Motor MotorBD) : base(MotorBD)
        {
        }

        public VigenciaDs.VigenciaDataTable TablaVigencia
        {
            get { return dsVigencia.Vigencia; }
        }

        /// <summary>
        /// Carga en TablaVigencia la vigencia CodVigencia
        /// </summary>
        public void Seleccionar(decimal CodVigencia)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "SELECT CodVigencia, FechaIni, FechaFin FROM Vigencia_TBE WHERE CodVigencia = " + Motor.CrearParam(cm, "CodVigencia", CodVigencia);
                // Clearing first leaves only the requested period in the table; an unknown code
                // leaves the table empty.
                dsVigencia.Vigencia.Clear();
                Motor.CargarDatos(dsVigencia.Vigencia, cm);
            }
        }
    }
}
