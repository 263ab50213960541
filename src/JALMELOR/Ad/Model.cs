/*
 * Describes one model: its file, scale and position lists, playback and click flags, and click
 * actions.
 */
using System.Collections.Generic;

namespace JALMELOR.Ad {
	/**
	 * 這是模型類別
	 */
	public class Model : EntityBase {
		public string file;
        public List<float> scale;
        public List<float> position;
		public bool videoPlay;
        public bool audioPlay;
        public bool audioPlayOnAwake;
		public bool isButton;
		public bool clickable;
		public List<Action> clickActions;
	}
}
