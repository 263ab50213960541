/*
 * Groups a scene's models with the actions it plays.
 */
using System.Collections.Generic;

namespace JALMELOR.Ad {
	/**
	 * 這是Scene的類別（模型集合）
	 */
	public class Scene : EntityBase {
		public List<Model> models;
		public List<Action> playActions;
	}
}
