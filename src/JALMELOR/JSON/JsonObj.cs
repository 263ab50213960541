namespace Jalmelor.JSON {
    /**
     * The campaign index as JSON (myActivateDataSet.newJObj, oldJObj)
     */
    public class JsonObj {
    }
}
