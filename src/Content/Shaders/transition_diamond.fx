// Placeholder for the missing transition_diamond effect; the content build makes it a pass-through effect.
