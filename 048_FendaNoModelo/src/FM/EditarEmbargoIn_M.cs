/*
 * Carries one Embargo_MFM alongside an EmbargoEditar, which holds an Embargo_MFM of its own.
 */
namespace FendaNo.Modelo.FM
{
    public class EditarEmbargoIn_M
    {
        public Embargo_MFM Embargo { get; set; }
        public EmbargoEditar EmbargoEditar { get; set; }
    }
}
