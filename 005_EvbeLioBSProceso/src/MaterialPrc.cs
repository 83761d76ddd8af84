/*
 * Keeps one MaterialBD for CargarGrid and frees it in Dispose, while Eliminar creates its own
 * MaterialBD. CargarGrid returns the data layer's IDbCommand for a material code and level instead
 * of rows.
 */
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.BS.Proceso
{
    public class MaterialPrc : BasePrc
    {

        private MaterialBD bdMaterial;

        public MaterialPrc(Motor MotorBD) : base(MotorBD)
        {
            bdMaterial = new MaterialBD(MotorBD);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdMaterial.Dispose();
            }
            bdMaterial = null;
            base.Dispose(disposing);
        }

        public System.Data.IDbCommand CargarGrid(string CodMaterial, decimal CodNivel)
        {
            return bdMaterial.CargarGrid(CodMaterial, CodNivel);
        }

        public void Eliminar(decimal CodMaterial)
        {
            MaterialBD bdMaterial = new MaterialBD(Motor);
            bdMaterial.Borrar(CodMaterial);
        }
    }
}
