/*
 * Groups scenes into a package with one load action.
 */
using System.Collections.Generic;

namespace JALMELOR.Ad {
	/**
	 * 這是Package的類別(Scenes的集合)
	 */
	public class Package : EntityBase {
		public List<Scene> scenes;
		public Action loadAction;
	}
}
