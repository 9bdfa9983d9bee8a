namespace SolroRa.Model
{
    public class CRMUpLoadModel
    {
        public bool Question_flag { get; set; }
        public bool Resource_flag { get; set; }
        public bool Paper_flag { get; set; }
        public bool Prepare_flag { get; set; }

        /// <summary>
        /// Clears all flags before they are set again from the modules of a product.
        /// </summary>
        public void CRMSetFlag()
        {
            Question_flag = false;
            Resource_flag = false;
            Paper_flag = false;
            Prepare_flag = false;
        }
    }
}
