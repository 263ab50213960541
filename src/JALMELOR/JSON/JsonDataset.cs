namespace Jalmelor.JSON {
    /**
     * A dataset as JSON (myActivateDataSet.newJDataset, oldJDataset)
     */
    public class JsonDataset {
    }
}
