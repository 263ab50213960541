/*
 * Holds an action's string parameters and its integer delay.
 */
using System.Collections.Generic;

namespace JALMELOR.Ad {
    /**
     * 這是參數類別
     */
    public class Action : EntityBase {
        public List<string> parameters;
        public int delay;
    }
}
