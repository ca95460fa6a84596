/*
 * A workstation whose saved state is a progression record in EsportsStoryDLC, chosen by the index
 * given to SetIndex. Data fetches that record on every access, so SetIndex must come before any
 * call that uses Data. A mess object is spawned from a prefab while the stored fraction is
 * positive. Cleaning lowers the fraction; at 0.5 or below the object is destroyed and the fraction
 * is set to -1.
 */
using TMPro;
using UnityEngine;
using static ElraTor.EsportsStoryDLC;
using static ElraTor.EsportsStoryDLC.EsportsProgression;

namespace ElraTor{
	public class ExtendedWorkStation : ExtendedWorkStationBase {
		[Header("Cleaning up")]
		[SerializeField] private ClickToCleanObject m_cleanPrefab;
		[SerializeField] private Transform m_cleanUpSpawnTransform;

		private ClickToCleanObject m_cleanObject;

		/// <summary>
		/// The index stays -1 until SetIndex is called.
		/// </summary>
		private int m_index = -1;

		protected override ExtendedWorkStationData Data {
			get {
				return SceneOnlySingleton<EsportsStoryDLC> .Instance.Progression.GetExtendedWorkStationData (m_index);
			}
		}

		public void SetIndex (int _index) {
			m_index = _index;
		}

		public void RefreshData() {
			if (Data.m_cleanableObjectFraction > 0) {
				CreateCleanableObject (Data.m_cleanableObjectFraction);
			}		
		}

		public bool IsEsportsArenaTable() {
			switch (m_benchID) {
				case PerifBenchID.ESportsDLC_StageTable1:
				case PerifBenchID.ESportsDLC_StageTable2:
				case PerifBenchID.ESportsDLC_StageTable3:
				case PerifBenchID.ESportsDLC_StageTable4:
				case PerifBenchID.ESportsDLC_StageTable5:
					return true;
				default:
					return false;
			}
		}

		public void CreateCleanableObject (float _initialFraction = 1f) {
			Data.m_cleanableObjectFraction = _initialFraction;

			m_cleanObject = Instantiate (m_cleanPrefab, m_cleanUpSpawnTransform);
			// With worldPositionStays false, the mess keeps its prefab's local placement under the
			// spawn point.
			m_cleanObject.transform.SetParent(m_cleanUpSpawnTransform, false);
			m_cleanObject.SetOwner (this);
		}

		public void UpdateCleanliness(float _change) {
			// This flag is taken before the subtraction. Example: 0.6 minus 0.2 leaves 0.4; since
			// 0.6 was at least 0.5, a job re-evaluation is requested and the mess is removed.
			bool wasAnyMess = Data.m_cleanableObjectFraction >= 0.5f;

			Data.m_cleanableObjectFraction -= _change;

			if (Data.m_cleanableObjectFraction <= 0.5f ) {

				if (wasAnyMess) {
					RequestImmediateJobEval ();
				}

				Destroy (m_cleanObject.gameObject);
				m_cleanObject = null;

				// -1 marks the mess as gone: IsObjectCleanedUp then reports true, and RefreshData
				// does not respawn it.
				Data.m_cleanableObjectFraction = -1;
			} else {
				m_cleanObject.SetCleanliness (Data.m_cleanableObjectFraction);
			}
		}

		public bool IsObjectCleanedUp() {
			return Data.m_cleanableObjectFraction <= 0f;
		}

		public void RequestImmediateJobEval () {
			m_slot.RequestQuickUpdate ();
		}	
	}
}
