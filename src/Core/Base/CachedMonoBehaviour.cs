/*
 * Gives each subclass lazily cached access to engine components on its own GameObject, using one
 * private field and one read-only property per component type. Every property works the same way:
 * if its field compares equal to null, it calls GetComponent for that type, stores the result and
 * returns the field. Nothing is fetched up front, and no state is shared between instances or
 * between properties, so the properties can be read in any order from Awake onward. A null result
 * is not remembered as absence, so reading a property for a component the object lacks repeats the
 * search on every read.
 */
using UnityEngine;


namespace Core.Base 
{
	/// <summary>
	/// This class is itself a MonoBehaviour, so any subclass is also a Behaviour and a Component on
	/// the same GameObject it queries; that matters for the base-type lookups such as
	/// cachedBehaviour.
	/// </summary>
	public class CachedMonoBehaviour : MonoBehaviour {

		/// <summary>
		/// Starts null and is filled on the first read of cachedRigidbody. Each instance holds its
		/// own copy, so two scripts on one object each do their own first lookup.
		/// </summary>
		Rigidbody m_Rigidbody;
		public Rigidbody cachedRigidbody
		{
			// Like all Unity component access, this getter must run on the main thread. The lazy
			// fill uses no locking.
			get
			{
				// Unity overrides == for engine objects, so a component that has been destroyed
				// also compares equal to null. The check therefore fetches again after the
				// Rigidbody is removed instead of handing back a dead reference, and the same
				// holds for every property below.
				if (m_Rigidbody == null)
				{
					// GetComponent searches only this GameObject, not its parents or children, and
					// returns null when no Rigidbody is attached. That null is stored, and the
					// next read searches again.
					m_Rigidbody = GetComponent<Rigidbody>();
				}
				return m_Rigidbody;
			}
		}
		Joint m_Joint;
		/// <summary>
		/// Joint is a base type, so this returns whichever joint subclass Unity finds first. That
		/// may be the same object one of the specific joint properties below returns, held
		/// separately in two fields.
		/// </summary>
		public Joint cachedJoint
		{
			get
			{
				if (m_Joint == null)
				{
					m_Joint = GetComponent<Joint>();
				}
				return m_Joint;
			}
		}
		HingeJoint m_HingeJoint;
		public HingeJoint cachedHingeJoint
		{
			get
			{
				if (m_HingeJoint == null)
				{
					m_HingeJoint = GetComponent<HingeJoint>();
				}
				return m_HingeJoint;
			}
		}
		SpringJoint m_SpringJoint;
		public SpringJoint cachedSpringJoint
		{
			get
			{
				if (m_SpringJoint == null)
				{
					m_SpringJoint = GetComponent<SpringJoint>();
				}
				return m_SpringJoint;
			}
		}
		FixedJoint m_FixedJoint;
		public FixedJoint cachedFixedJoint
		{
			get
			{
				if (m_FixedJoint == null)
				{
					m_FixedJoint = GetComponent<FixedJoint>();
				}
				return m_FixedJoint;
			}
		}
		CharacterJoint m_CharacterJoint;
		public CharacterJoint cachedCharacterJoint
		{
			get
			{
				if (m_CharacterJoint == null)
				{
					m_CharacterJoint = GetComponent<CharacterJoint>();
				}
				return m_CharacterJoint;
			}
		}
		ConfigurableJoint m_ConfigurableJoint;
		public ConfigurableJoint cachedConfigurableJoint
		{
			get
			{
				if (m_ConfigurableJoint == null)
				{
					m_ConfigurableJoint = GetComponent<ConfigurableJoint>();
				}
				return m_ConfigurableJoint;
			}
		}
		ConstantForce m_ConstantForce;
		public ConstantForce cachedConstantForce
		{
			get
			{
				if (m_ConstantForce == null)
				{
					m_ConstantForce = GetComponent<ConstantForce>();
				}
				return m_ConstantForce;
			}
		}
		/// <summary>
		/// Collider matches any collider subtype, including box, sphere, mesh, capsule, wheel and
		/// terrain colliders. On an object with several, the result depends on the order in which
		/// Unity finds them, and that choice is kept until the component is destroyed.
		/// </summary>
		Collider m_Collider;
		public Collider cachedCollider
		{
			get
			{
				if (m_Collider == null)
				{
					m_Collider = GetComponent<Collider>();
				}
				return m_Collider;
			}
		}
		/// <summary>
		/// Even when cachedCollider already holds this same BoxCollider, this field does its own
		/// lookup; the caches never fill one another.
		/// </summary>
		BoxCollider m_BoxCollider;
		public BoxCollider cachedBoxCollider
		{
			get
			{
				if (m_BoxCollider == null)
				{
					m_BoxCollider = GetComponent<BoxCollider>();
				}
				return m_BoxCollider;
			}
		}
		SphereCollider m_SphereCollider;
		public SphereCollider cachedSphereCollider
		{
			get
			{
				if (m_SphereCollider == null)
				{
					m_SphereCollider = GetComponent<SphereCollider>();
				}
				return m_SphereCollider;
			}
		}
		MeshCollider m_MeshCollider;
		public MeshCollider cachedMeshCollider
		{
			get
			{
				if (m_MeshCollider == null)
				{
					m_MeshCollider = GetComponent<MeshCollider>();
				}
				return m_MeshCollider;
			}
		}
		CapsuleCollider m_CapsuleCollider;
		public CapsuleCollider cachedCapsuleCollider
		{
			get
			{
				if (m_CapsuleCollider == null)
				{
					m_CapsuleCollider = GetComponent<CapsuleCollider>();
				}
				return m_CapsuleCollider;
			}
		}
		WheelCollider m_WheelCollider;
		public WheelCollider cachedWheelCollider
		{
			get
			{
				if (m_WheelCollider == null)
				{
					m_WheelCollider = GetComponent<WheelCollider>();
				}
				return m_WheelCollider;
			}
		}
		/// <summary>
		/// CharacterController derives from Collider, so on an object whose only collider is a
		/// CharacterController, cachedCollider returns this same component.
		/// </summary>
		CharacterController m_CharacterController;
		public CharacterController cachedCharacterController
		{
			get
			{
				if (m_CharacterController == null)
				{
					m_CharacterController = GetComponent<CharacterController>();
				}
				return m_CharacterController;
			}
		}
		Cloth m_Cloth;
		public Cloth cachedCloth
		{
			get
			{
				if (m_Cloth == null)
				{
					m_Cloth = GetComponent<Cloth>();
				}
				return m_Cloth;
			}
		}
		InteractiveCloth m_InteractiveCloth;
		public InteractiveCloth cachedInteractiveCloth
		{
			get
			{
				if (m_InteractiveCloth == null)
				{
					m_InteractiveCloth = GetComponent<InteractiveCloth>();
				}
				return m_InteractiveCloth;
			}
		}
		SkinnedCloth m_SkinnedCloth;
		public SkinnedCloth cachedSkinnedCloth
		{
			get
			{
				if (m_SkinnedCloth == null)
				{
					m_SkinnedCloth = GetComponent<SkinnedCloth>();
				}
				return m_SkinnedCloth;
			}
		}
		ClothRenderer m_ClothRenderer;
		public ClothRenderer cachedClothRenderer
		{
			get
			{
				if (m_ClothRenderer == null)
				{
					m_ClothRenderer = GetComponent<ClothRenderer>();
				}
				return m_ClothRenderer;
			}
		}
		TerrainCollider m_TerrainCollider;
		public TerrainCollider cachedTerrainCollider
		{
			get
			{
				if (m_TerrainCollider == null)
				{
					m_TerrainCollider = GetComponent<TerrainCollider>();
				}
				return m_TerrainCollider;
			}
		}
		/// <summary>
		/// The 2D physics types are separate from the 3D ones. cachedRigidbody returns null on an
		/// object that carries only a Rigidbody2D, and the reverse is also true.
		/// </summary>
		Rigidbody2D m_Rigidbody2D;
		public Rigidbody2D cachedRigidbody2D
		{
			get
			{
				if (m_Rigidbody2D == null)
				{
					m_Rigidbody2D = GetComponent<Rigidbody2D>();
				}
				return m_Rigidbody2D;
			}
		}
		/// <summary>
		/// Like Collider, this base type matches any 2D collider subtype, so it can alias one of
		/// the four specific 2D collider properties that follow.
		/// </summary>
		Collider2D m_Collider2D;
		public Collider2D cachedCollider2D
		{
			get
			{
				if (m_Collider2D == null)
				{
					m_Collider2D = GetComponent<Collider2D>();
				}
				return m_Collider2D;
			}
		}
		CircleCollider2D m_CircleCollider2D;
		public CircleCollider2D cachedCircleCollider2D
		{
			get
			{
				if (m_CircleCollider2D == null)
				{
					m_CircleCollider2D = GetComponent<CircleCollider2D>();
				}
				return m_CircleCollider2D;
			}
		}
		BoxCollider2D m_BoxCollider2D;
		public BoxCollider2D cachedBoxCollider2D
		{
			get
			{
				if (m_BoxCollider2D == null)
				{
					m_BoxCollider2D = GetComponent<BoxCollider2D>();
				}
				return m_BoxCollider2D;
			}
		}
		EdgeCollider2D m_EdgeCollider2D;
		public EdgeCollider2D cachedEdgeCollider2D
		{
			get
			{
				if (m_EdgeCollider2D == null)
				{
					m_EdgeCollider2D = GetComponent<EdgeCollider2D>();
				}
				return m_EdgeCollider2D;
			}
		}
		PolygonCollider2D m_PolygonCollider2D;
		public PolygonCollider2D cachedPolygonCollider2D
		{
			get
			{
				if (m_PolygonCollider2D == null)
				{
					m_PolygonCollider2D = GetComponent<PolygonCollider2D>();
				}
				return m_PolygonCollider2D;
			}
		}
		/// <summary>
		/// Joint2D is the base of the 2D joints, and AnchoredJoint2D the base of the anchored ones.
		/// Both can resolve to the same instance as one of the specific 2D joint properties below.
		/// </summary>
		Joint2D m_Joint2D;
		public Joint2D cachedJoint2D
		{
			get
			{
				if (m_Joint2D == null)
				{
					m_Joint2D = GetComponent<Joint2D>();
				}
				return m_Joint2D;
			}
		}
		AnchoredJoint2D m_AnchoredJoint2D;
		public AnchoredJoint2D cachedAnchoredJoint2D
		{
			get
			{
				if (m_AnchoredJoint2D == null)
				{
					m_AnchoredJoint2D = GetComponent<AnchoredJoint2D>();
				}
				return m_AnchoredJoint2D;
			}
		}
		SpringJoint2D m_SpringJoint2D;
		public SpringJoint2D cachedSpringJoint2D
		{
			get
			{
				if (m_SpringJoint2D == null)
				{
					m_SpringJoint2D = GetComponent<SpringJoint2D>();
				}
				return m_SpringJoint2D;
			}
		}
		DistanceJoint2D m_DistanceJoint2D;
		public DistanceJoint2D cachedDistanceJoint2D
		{
			get
			{
				if (m_DistanceJoint2D == null)
				{
					m_DistanceJoint2D = GetComponent<DistanceJoint2D>();
				}
				return m_DistanceJoint2D;
			}
		}
		HingeJoint2D m_HingeJoint2D;
		public HingeJoint2D cachedHingeJoint2D
		{
			get
			{
				if (m_HingeJoint2D == null)
				{
					m_HingeJoint2D = GetComponent<HingeJoint2D>();
				}
				return m_HingeJoint2D;
			}
		}
		SliderJoint2D m_SliderJoint2D;
		public SliderJoint2D cachedSliderJoint2D
		{
			get
			{
				if (m_SliderJoint2D == null)
				{
					m_SliderJoint2D = GetComponent<SliderJoint2D>();
				}
				return m_SliderJoint2D;
			}
		}
		WheelJoint2D m_WheelJoint2D;
		public WheelJoint2D cachedWheelJoint2D
		{
			get
			{
				if (m_WheelJoint2D == null)
				{
					m_WheelJoint2D = GetComponent<WheelJoint2D>();
				}
				return m_WheelJoint2D;
			}
		}
		NavMeshAgent m_NavMeshAgent;
		public NavMeshAgent cachedNavMeshAgent
		{
			get
			{
				if (m_NavMeshAgent == null)
				{
					m_NavMeshAgent = GetComponent<NavMeshAgent>();
				}
				return m_NavMeshAgent;
			}
		}
		OffMeshLink m_OffMeshLink;
		public OffMeshLink cachedOffMeshLink
		{
			get
			{
				if (m_OffMeshLink == null)
				{
					m_OffMeshLink = GetComponent<OffMeshLink>();
				}
				return m_OffMeshLink;
			}
		}
		NavMeshObstacle m_NavMeshObstacle;
		public NavMeshObstacle cachedNavMeshObstacle
		{
			get
			{
				if (m_NavMeshObstacle == null)
				{
					m_NavMeshObstacle = GetComponent<NavMeshObstacle>();
				}
				return m_NavMeshObstacle;
			}
		}
		AudioListener m_AudioListener;
		public AudioListener cachedAudioListener
		{
			get
			{
				if (m_AudioListener == null)
				{
					m_AudioListener = GetComponent<AudioListener>();
				}
				return m_AudioListener;
			}
		}
		/// <summary>
		/// If several AudioSources sit on the object, only the first one found is cached. Any
		/// others are not reachable through this property.
		/// </summary>
		AudioSource m_AudioSource;
		public AudioSource cachedAudioSource
		{
			get
			{
				if (m_AudioSource == null)
				{
					m_AudioSource = GetComponent<AudioSource>();
				}
				return m_AudioSource;
			}
		}
		AudioReverbZone m_AudioReverbZone;
		public AudioReverbZone cachedAudioReverbZone
		{
			get
			{
				if (m_AudioReverbZone == null)
				{
					m_AudioReverbZone = GetComponent<AudioReverbZone>();
				}
				return m_AudioReverbZone;
			}
		}
		AudioLowPassFilter m_AudioLowPassFilter;
		public AudioLowPassFilter cachedAudioLowPassFilter
		{
			get
			{
				if (m_AudioLowPassFilter == null)
				{
					m_AudioLowPassFilter = GetComponent<AudioLowPassFilter>();
				}
				return m_AudioLowPassFilter;
			}
		}
		AudioHighPassFilter m_AudioHighPassFilter;
		public AudioHighPassFilter cachedAudioHighPassFilter
		{
			get
			{
				if (m_AudioHighPassFilter == null)
				{
					m_AudioHighPassFilter = GetComponent<AudioHighPassFilter>();
				}
				return m_AudioHighPassFilter;
			}
		}
		AudioDistortionFilter m_AudioDistortionFilter;
		public AudioDistortionFilter cachedAudioDistortionFilter
		{
			get
			{
				if (m_AudioDistortionFilter == null)
				{
					m_AudioDistortionFilter = GetComponent<AudioDistortionFilter>();
				}
				return m_AudioDistortionFilter;
			}
		}
		AudioEchoFilter m_AudioEchoFilter;
		public AudioEchoFilter cachedAudioEchoFilter
		{
			get
			{
				if (m_AudioEchoFilter == null)
				{
					m_AudioEchoFilter = GetComponent<AudioEchoFilter>();
				}
				return m_AudioEchoFilter;
			}
		}
		AudioChorusFilter m_AudioChorusFilter;
		public AudioChorusFilter cachedAudioChorusFilter
		{
			get
			{
				if (m_AudioChorusFilter == null)
				{
					m_AudioChorusFilter = GetComponent<AudioChorusFilter>();
				}
				return m_AudioChorusFilter;
			}
		}
		AudioReverbFilter m_AudioReverbFilter;
		public AudioReverbFilter cachedAudioReverbFilter
		{
			get
			{
				if (m_AudioReverbFilter == null)
				{
					m_AudioReverbFilter = GetComponent<AudioReverbFilter>();
				}
				return m_AudioReverbFilter;
			}
		}
		/// <summary>
		/// Animation and Animator are unrelated component types and each property finds only its
		/// own, so an object driven by an Animator returns null here.
		/// </summary>
		Animation m_Animation;
		public Animation cachedAnimation
		{
			get
			{
				if (m_Animation == null)
				{
					m_Animation = GetComponent<Animation>();
				}
				return m_Animation;
			}
		}
		Animator m_Animator;
		public Animator cachedAnimator
		{
			get
			{
				if (m_Animator == null)
				{
					m_Animator = GetComponent<Animator>();
				}
				return m_Animator;
			}
		}
		Terrain m_Terrain;
		public Terrain cachedTerrain
		{
			get
			{
				if (m_Terrain == null)
				{
					m_Terrain = GetComponent<Terrain>();
				}
				return m_Terrain;
			}
		}
		Tree m_Tree;
		public Tree cachedTree
		{
			get
			{
				if (m_Tree == null)
				{
					m_Tree = GetComponent<Tree>();
				}
				return m_Tree;
			}
		}
		/// <summary>
		/// On a UI object the Transform itself is a RectTransform, so this property and
		/// cachedTransform return the same object. On a plain object this returns null and, like
		/// every absent component, searches again on each read.
		/// </summary>
		RectTransform m_RectTransform;
		public RectTransform cachedRectTransform
		{
			get
			{
				if (m_RectTransform == null)
				{
					m_RectTransform = GetComponent<RectTransform>();
				}
				return m_RectTransform;
			}
		}
		Canvas m_Canvas;
		public Canvas cachedCanvas
		{
			get
			{
				if (m_Canvas == null)
				{
					m_Canvas = GetComponent<Canvas>();
				}
				return m_Canvas;
			}
		}
		CanvasGroup m_CanvasGroup;
		public CanvasGroup cachedCanvasGroup
		{
			get
			{
				if (m_CanvasGroup == null)
				{
					m_CanvasGroup = GetComponent<CanvasGroup>();
				}
				return m_CanvasGroup;
			}
		}
		CanvasRenderer m_CanvasRenderer;
		public CanvasRenderer cachedCanvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
				}
				return m_CanvasRenderer;
			}
		}
		OcclusionArea m_OcclusionArea;
		public OcclusionArea cachedOcclusionArea
		{
			get
			{
				if (m_OcclusionArea == null)
				{
					m_OcclusionArea = GetComponent<OcclusionArea>();
				}
				return m_OcclusionArea;
			}
		}
		OcclusionPortal m_OcclusionPortal;
		public OcclusionPortal cachedOcclusionPortal
		{
			get
			{
				if (m_OcclusionPortal == null)
				{
					m_OcclusionPortal = GetComponent<OcclusionPortal>();
				}
				return m_OcclusionPortal;
			}
		}
		MeshFilter m_MeshFilter;
		public MeshFilter cachedMeshFilter
		{
			get
			{
				if (m_MeshFilter == null)
				{
					m_MeshFilter = GetComponent<MeshFilter>();
				}
				return m_MeshFilter;
			}
		}
		SkinnedMeshRenderer m_SkinnedMeshRenderer;
		public SkinnedMeshRenderer cachedSkinnedMeshRenderer
		{
			get
			{
				if (m_SkinnedMeshRenderer == null)
				{
					m_SkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
				}
				return m_SkinnedMeshRenderer;
			}
		}
		LensFlare m_LensFlare;
		public LensFlare cachedLensFlare
		{
			get
			{
				if (m_LensFlare == null)
				{
					m_LensFlare = GetComponent<LensFlare>();
				}
				return m_LensFlare;
			}
		}
		/// <summary>
		/// Renderer matches mesh, skinned mesh, sprite, line, trail, particle system and other
		/// renderer subtypes, so this can alias one of the specific renderer properties in this
		/// class.
		/// </summary>
		Renderer m_Renderer;
		public Renderer cachedRenderer
		{
			get
			{
				if (m_Renderer == null)
				{
					m_Renderer = GetComponent<Renderer>();
				}
				return m_Renderer;
			}
		}
		Projector m_Projector;
		public Projector cachedProjector
		{
			get
			{
				if (m_Projector == null)
				{
					m_Projector = GetComponent<Projector>();
				}
				return m_Projector;
			}
		}
		Skybox m_Skybox;
		public Skybox cachedSkybox
		{
			get
			{
				if (m_Skybox == null)
				{
					m_Skybox = GetComponent<Skybox>();
				}
				return m_Skybox;
			}
		}
		TextMesh m_TextMesh;
		public TextMesh cachedTextMesh
		{
			get
			{
				if (m_TextMesh == null)
				{
					m_TextMesh = GetComponent<TextMesh>();
				}
				return m_TextMesh;
			}
		}
		ParticleEmitter m_ParticleEmitter;
		public ParticleEmitter cachedParticleEmitter
		{
			get
			{
				if (m_ParticleEmitter == null)
				{
					m_ParticleEmitter = GetComponent<ParticleEmitter>();
				}
				return m_ParticleEmitter;
			}
		}
		ParticleAnimator m_ParticleAnimator;
		public ParticleAnimator cachedParticleAnimator
		{
			get
			{
				if (m_ParticleAnimator == null)
				{
					m_ParticleAnimator = GetComponent<ParticleAnimator>();
				}
				return m_ParticleAnimator;
			}
		}
		TrailRenderer m_TrailRenderer;
		public TrailRenderer cachedTrailRenderer
		{
			get
			{
				if (m_TrailRenderer == null)
				{
					m_TrailRenderer = GetComponent<TrailRenderer>();
				}
				return m_TrailRenderer;
			}
		}
		ParticleRenderer m_ParticleRenderer;
		public ParticleRenderer cachedParticleRenderer
		{
			get
			{
				if (m_ParticleRenderer == null)
				{
					m_ParticleRenderer = GetComponent<ParticleRenderer>();
				}
				return m_ParticleRenderer;
			}
		}
		LineRenderer m_LineRenderer;
		public LineRenderer cachedLineRenderer
		{
			get
			{
				if (m_LineRenderer == null)
				{
					m_LineRenderer = GetComponent<LineRenderer>();
				}
				return m_LineRenderer;
			}
		}
		/// <summary>
		/// MeshRenderer draws the mesh that the MeshFilter supplies, but the two are cached
		/// independently, and either one can be null while the other is present.
		/// </summary>
		MeshRenderer m_MeshRenderer;
		public MeshRenderer cachedMeshRenderer
		{
			get
			{
				if (m_MeshRenderer == null)
				{
					m_MeshRenderer = GetComponent<MeshRenderer>();
				}
				return m_MeshRenderer;
			}
		}
		/// <summary>
		/// GUIElement is the base of GUITexture and GUIText, so this may hold the same object as
		/// either of the next two properties.
		/// </summary>
		GUIElement m_GUIElement;
		public GUIElement cachedGUIElement
		{
			get
			{
				if (m_GUIElement == null)
				{
					m_GUIElement = GetComponent<GUIElement>();
				}
				return m_GUIElement;
			}
		}
		GUITexture m_GUITexture;
		public GUITexture cachedGUITexture
		{
			get
			{
				if (m_GUITexture == null)
				{
					m_GUITexture = GetComponent<GUITexture>();
				}
				return m_GUITexture;
			}
		}
		GUIText m_GUIText;
		public GUIText cachedGUIText
		{
			get
			{
				if (m_GUIText == null)
				{
					m_GUIText = GetComponent<GUIText>();
				}
				return m_GUIText;
			}
		}
		GUILayer m_GUILayer;
		public GUILayer cachedGUILayer
		{
			get
			{
				if (m_GUILayer == null)
				{
					m_GUILayer = GetComponent<GUILayer>();
				}
				return m_GUILayer;
			}
		}
		LODGroup m_LODGroup;
		public LODGroup cachedLODGroup
		{
			get
			{
				if (m_LODGroup == null)
				{
					m_LODGroup = GetComponent<LODGroup>();
				}
				return m_LODGroup;
			}
		}
		LightProbeGroup m_LightProbeGroup;
		public LightProbeGroup cachedLightProbeGroup
		{
			get
			{
				if (m_LightProbeGroup == null)
				{
					m_LightProbeGroup = GetComponent<LightProbeGroup>();
				}
				return m_LightProbeGroup;
			}
		}
		NetworkView m_NetworkView;
		public NetworkView cachedNetworkView
		{
			get
			{
				if (m_NetworkView == null)
				{
					m_NetworkView = GetComponent<NetworkView>();
				}
				return m_NetworkView;
			}
		}
		/// <summary>
		/// ParticleSystem and its ParticleSystemRenderer are separate components on the same
		/// object, and cachedRenderer can also resolve to that ParticleSystemRenderer.
		/// </summary>
		ParticleSystem m_ParticleSystem;
		public ParticleSystem cachedParticleSystem
		{
			get
			{
				if (m_ParticleSystem == null)
				{
					m_ParticleSystem = GetComponent<ParticleSystem>();
				}
				return m_ParticleSystem;
			}
		}
		ParticleSystemRenderer m_ParticleSystemRenderer;
		public ParticleSystemRenderer cachedParticleSystemRenderer
		{
			get
			{
				if (m_ParticleSystemRenderer == null)
				{
					m_ParticleSystemRenderer = GetComponent<ParticleSystemRenderer>();
				}
				return m_ParticleSystemRenderer;
			}
		}
		SpriteRenderer m_SpriteRenderer;
		public SpriteRenderer cachedSpriteRenderer
		{
			get
			{
				if (m_SpriteRenderer == null)
				{
					m_SpriteRenderer = GetComponent<SpriteRenderer>();
				}
				return m_SpriteRenderer;
			}
		}
		/// <summary>
		/// Behaviour is a base type of this script itself. GetComponent can therefore return this
		/// very instance or another Behaviour such as a Camera, Light, Animator or other script,
		/// whichever Unity finds first, so the result says nothing about any particular kind.
		/// </summary>
		Behaviour m_Behaviour;
		public Behaviour cachedBehaviour
		{
			get
			{
				if (m_Behaviour == null)
				{
					m_Behaviour = GetComponent<Behaviour>();
				}
				return m_Behaviour;
			}
		}
		Camera m_Camera;
		public Camera cachedCamera
		{
			get
			{
				if (m_Camera == null)
				{
					m_Camera = GetComponent<Camera>();
				}
				return m_Camera;
			}
		}
		Light m_Light;
		public Light cachedLight
		{
			get
			{
				if (m_Light == null)
				{
					m_Light = GetComponent<Light>();
				}
				return m_Light;
			}
		}
		/// <summary>
		/// Every GameObject has a Transform, so the first read succeeds and the field stays filled
		/// from then on. Component already exposes a transform property, and this one only adds the
		/// stored reference.
		/// </summary>
		Transform m_Transform;
		public Transform cachedTransform
		{
			get
			{
				if (m_Transform == null)
				{
					// In practice this runs once per instance, because a Transform cannot be
					// removed while its GameObject exists. After that, each read costs only
					// Unity's object-alive comparison in the null check.
					m_Transform = GetComponent<Transform>();
				}
				return m_Transform;
			}
		}
	}
}
